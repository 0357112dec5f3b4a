/*
 * Lays out ESC/POS receipt text: a fixed dashed divider and greedy word wrapping into fixed-width
 * lines, where words too long for an empty line are cut into chunks by splitString.
 */
using ESCPOS_NET.Emitters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZaldaTix.Shared.API.Providers.Printing
{
	public static class PrintingExtensions
	{
		public static byte[] CreateDivider(this ICommandEmitter emitter)
		{
			return emitter.PrintLine("------------------------------------------");
		}

		/// <summary>
		/// Continuation lines are indented by the prefix length plus leftPad, and every line is
		/// padded to blockLimit; with blockLimit 10, "Big Cheese Burger" gives "Big Cheese" and
		/// "Burger    ".
		/// </summary>
		public static string[] CreateTextBlock(this string text, int blockLimit, string prefix = "", int leftPad = 0)
		{
			var totalPrefix = prefix.Length + leftPad;

			if (totalPrefix > blockLimit)
			{
				throw new ArgumentException($"prefix length + leftPad must not exceed blockLimit");
			}

			var currentLength = blockLimit - totalPrefix;

			// Splitting on single spaces and dropping empty entries collapses runs of spaces; text
			// with no words yields an empty array.
			var words = new Queue<string>(text.Split(' ').Where(s => !String.IsNullOrEmpty(s)));

			if (words.Count == 0)
			{
				return new string[0];
			}

			var lines = new List<string>();
			var textLeft = currentLength;

			var buffer = new StringBuilder();

			bool lineIsEmpty = true;

			if (prefix.Length > 0)
			{
				buffer.Append(prefix.PadLeft(totalPrefix));
				lineIsEmpty = false;
			}

			var currentWord = words.Dequeue();

			while (true)
			{
				if (currentWord.Length > textLeft)
				{
					//if we haven't added anything to the line, split the word and print what we'll fit
					if (lineIsEmpty)
					{
						var splitText = splitString(currentWord, textLeft);

						// Each full chunk becomes its own line, padded left to blockLimit, which
						// indents it by the prefix width.
						for (int i = 0; i < splitText.Length - 1; ++i)
						{
							//raw lines count
							lines.Add(splitText[i].PadLeft(blockLimit));
						}

						//buffer added length
						var lastLine = splitText[splitText.Length - 1];

						buffer.Append(lastLine.PadLeft(lastLine.Length + totalPrefix));
						textLeft -= lastLine.Length;

						lineIsEmpty = false;

						if (textLeft > 0)
						{
							buffer.Append(' ');
							textLeft -= 1;
						}

						if (words.Count == 0)
						{
							break;
						}

						currentWord = words.Dequeue();
					}
					else
					{
						//write to the wrap buffer and restart 
						lines.Add(buffer.ToString().PadRight(blockLimit));

						buffer.Clear();
						lineIsEmpty = true;
						textLeft = currentLength;
					}
				}
				else
				{
					if (lineIsEmpty && totalPrefix > 0)
					{
						buffer.Append(currentWord.PadLeft(currentWord.Length + totalPrefix));
					}
					else
					{
						buffer.Append(currentWord);
					}

					textLeft -= currentWord.Length;

					// The separating space also uses one column and is skipped when the line is
					// exactly full.
					if (textLeft > 0)
					{
						buffer.Append(' ');
						textLeft -= 1;
					}

					lineIsEmpty = false;

					if (words.Count == 0)
					{
						break;
					}

					currentWord = words.Dequeue();
				}
			}

			if (buffer.Length > 0)
			{
				lines.Add(buffer.ToString().PadRight(blockLimit));
			}

			return lines.ToArray();
		}

		/// <summary>
		/// Cuts text into pieces of the given length with a shorter remainder: "ABCDEFG" by 3 gives
		/// "ABC", "DEF", "G".
		/// </summary>
		private static string[] splitString(string text, int length)
		{
			var output = new List<string>();

			for (var i = 0; i < text.Length; i += length)
			{
				output.Add(text.Substring(i, Math.Min(length, text.Length - i)));
			}

			return output.ToArray();
		}
	}
}
