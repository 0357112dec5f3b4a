/*
 * Provides salted SHA-256 hashing, AES encryption to Base64 and back, and random codes. All crypto
 * methods share one static AES provider and UTF-8 encoder, and each call builds its own transform
 * from the options' key and IV. Encrypt and Decrypt push bytes through Transform, while
 * DecryptSecure reads through TransformDecryptSecure and then clears its plaintext buffer.
 */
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
		static AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
		static UTF8Encoding utf8Encoding = new System.Text.UTF8Encoding();
		
		/// <summary>
		/// Hashes the UTF-8 bytes of input followed by those of salt, so the 32-byte digest always
		/// comes back as 44 Base64 characters.
		/// </summary>
		public static string DoHash(string input, string salt)
		{
			byte[]  inputBytes = utf8Encoding.GetBytes(input);
			byte[] utfWithSalt = inputBytes.Concat(utf8Encoding.GetBytes(salt)).ToArray();
			byte[] hash = (new SHA256Managed()).ComputeHash(utfWithSalt);
			return Convert.ToBase64String(hash);
		}

		public static string Encrypt(string text, EncryptionOptions options)
		{
			text = text == null ? string.Empty : text;
			byte[] plainBytes = utf8Encoding.GetBytes(text);
			byte[] cipherBytes = Transform(ref plainBytes, aesProvider.CreateEncryptor(options.Base64Key, options.Base64IV));
			return Convert.ToBase64String(cipherBytes);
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
				byte[] cipherBytes = Convert.FromBase64String(text);

				byte[] plainBytes = Transform(ref cipherBytes, aesProvider.CreateDecryptor(options.Base64Key, options.Base64IV));
				ret = utf8Encoding.GetString(plainBytes);
			}
			catch
			{
				// Any failure, such as text that is not Base64 or does not decrypt with these
				// options, returns the input text unchanged instead of throwing.
				ret = text;
			}
			return ret;
		}

		public static void DecryptSecure(ref string text, EncryptionOptions options)
		{
			byte[] cipherBytes = Convert.FromBase64String(text);
			// If decryption then throws, the caller's text has already been cleared to empty,
			// whereas bad Base64 above leaves it untouched.
			text = string.Empty;
			byte[] plainBytes = null;
			TransformDecryptSecure(ref cipherBytes, ref plainBytes, aesProvider.CreateDecryptor(options.Base64Key, options.Base64IV));
			// The buffer is as long as the ciphertext, so padding leaves zero bytes past the
			// plaintext; Trim drops them, along with any NUL characters at either end of the real
			// text.
			text = utf8Encoding.GetString(plainBytes).Trim('\0');
			for (int i = 0; i < plainBytes.Length; i++)
			{
				plainBytes[i] = 0;
			}
		}

		private static byte[] Transform(ref byte[] input, ICryptoTransform cryptoTransform)
		{
			byte[] result;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
				{
					cryptoStream.Write(input, 0, input.Length);
					cryptoStream.FlushFinalBlock();
					memoryStream.Position = 0L;
					result = memoryStream.ToArray();
					// The caller's array is zeroed and its ref is later set to null, so callers
					// lose their copy of the input bytes.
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
			GCHandle inputHandle = GCHandle.Alloc(input);
			inputHandle.Free();
			input = null;
			return result;
		}

		private static void TransformDecryptSecure(ref byte[] input, ref byte[] output, ICryptoTransform cryptoTransform)
		{
			using (MemoryStream memoryStream = new MemoryStream(input))
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
				{
					output = new byte[input.Length];
					// Reads until output is full or the stream ends; the Trim in DecryptSecure
					// depends on the unused tail staying zero.
					cryptoStream.ReadAtLeast(output, output.Length, false);
				}
			}
		}

		/// <summary>
		/// Returns salt plus length minus salt's length characters from A-Z and 0-9, picked by a
		/// cryptographic generator; salt "T" with length 5 gives "T" and 4 random characters, and a
		/// length shorter than salt makes Enumerable.Repeat throw.
		/// </summary>
		public static string RandomString(string salt, int length) {
			return salt + new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length-salt.Length)
			.Select(s => s[RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
		}
	}
}
