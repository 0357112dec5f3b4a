using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ZaldaTix.Shared.API;

namespace ZaldaTix.Shared.API
{
	public class Encryption
	{	
		static AesCryptoServiceProvider m_aes = new AesCryptoServiceProvider();
		static UTF8Encoding m_utf8 = new System.Text.UTF8Encoding();
		
		/// <summary>
		/// Hashes the UTF-8 bytes of input followed by those of salt with SHA-256 and returns
		/// Base64. Swapping input and salt gives a different hash.
		/// </summary>
		public static string DoHash(string input, string salt)
		{
			byte[]  utf8 = m_utf8.GetBytes(input);
			byte[] utfWithSalt = utf8.Concat(m_utf8.GetBytes(salt)).ToArray();
			byte[] a = (new SHA256Managed()).ComputeHash(utfWithSalt);
			return Convert.ToBase64String(a);
		}

		public static string Encrypt(string text, EncryptionOptions options)
		{
			// A null text is treated as empty, so it encrypts to a valid ciphertext.
			text = text == null ? string.Empty : text;
			byte[] array = m_utf8.GetBytes(text);
			byte[] array2 = Transform(ref array, (ICryptoTransform)m_aes.CreateEncryptor(options.Base64Key, options.Base64IV));
			return Convert.ToBase64String(array2);
		}

		public static string Decrypt(string text, EncryptionOptions options)
		{
			string ret = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(text))
				{
					return string.Empty;
				}
				byte[] array = Convert.FromBase64String(text);

				byte[] array2 = Transform(ref array, (ICryptoTransform)m_aes.CreateDecryptor(options.Base64Key, options.Base64IV));
				ret = m_utf8.GetString(array2);
			}
			catch
			{
				// On any failure (bad Base64, wrong key, bad padding) the input is returned
				// unchanged, so callers cannot tell plaintext from failed decryption.
				ret = text;
			}
			return ret;
		}

		public static void DecryptSecure(ref string text, EncryptionOptions options)
		{
			byte[] array = Convert.FromBase64String(text);
			text = string.Empty;
			byte[] array2 = null;
			TransformDecryptSecure(ref array, ref array2, (ICryptoTransform)m_aes.CreateDecryptor(options.Base64Key, options.Base64IV));
			// The output buffer is sized to the ciphertext length, so unused trailing zero bytes
			// are trimmed off.
			text = m_utf8.GetString(array2).Trim('\0');
			for (int i = 0; i < array2.Length; i++)
			{
				array2[i] = 0;
			}
		}

		private static byte[] Transform(ref byte[] input, ICryptoTransform CryptoTransform)
		{
			byte[] result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, CryptoTransform, CryptoStreamMode.Write))
				{
					cryptoStream.Write(input, 0, input.Length);
					cryptoStream.FlushFinalBlock();
					memoryStream.Position = 0L;
					result = memoryStream.ToArray();
					// Zeroes the caller's plaintext buffer after encrypting; the caller's
					// reference is also set to null on return.
					for (int i = 0; i < input.Length; i++)
					{
						input[i] = 0;
					}
					memoryStream.Write(input, 0, input.Length);
					cryptoStream.Write(input, 0, input.Length);
					memoryStream.Close();
					cryptoStream.Close();
				}
			}
			GCHandle gCHandle = GCHandle.Alloc(input);
			gCHandle.Free();
			input = null;
			return result;
		}

		private static void TransformDecryptSecure(ref byte[] input, ref byte[] output, ICryptoTransform CryptoTransform)
		{
			using (MemoryStream memoryStream = new MemoryStream(input))
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, CryptoTransform, CryptoStreamMode.Read))
				{
					output = new byte[input.Length];
					// Reads until output is full or the stream ends; the Trim in DecryptSecure
					// depends on the unused tail staying zero.
					cryptoStream.ReadAtLeast(output, output.Length, false);
				}
			}
		}

		/// <summary>
		/// Result length equals length: salt plus random characters. Example: salt "AB", length 6
		/// gives "AB" plus 4 random characters. A salt longer than length makes the count negative,
		/// and Enumerable.Repeat throws.
		/// </summary>
		public static string RandomString(string salt, int length) {
			return salt + new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length-salt.Length)
			.Select(s => s[RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
		}
	}
}
