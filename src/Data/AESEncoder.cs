using System;
using System.IO;
using System.Security.Cryptography;

namespace TraitTool.Data
{
	/// <summary>
	/// Decrypts AES encrypted values.
	/// </summary>
	public class AESEncoder
	{
		private byte[] key_;
		private byte[] IV_;
		private RijndaelManaged myRijndael_;

		public AESEncoder()
		{
			//use the padded machine name string as key and a zero IV.
			myRijndael_ = new RijndaelManaged();
			myRijndael_.Mode = CipherMode.CBC;
			myRijndael_.Padding = PaddingMode.None;
			
			// The key is built from the lowercased machine name, so a value decrypts only where
			// the machine name matches, ignoring case.
			string machineName = System.Environment.MachineName.ToLower();
			key_ = CreateAESKey(machineName);

			// 16 bytes, the AES block size.
			IV_ = new byte[16];
		}

		public AESEncoder(byte[] key, byte[] IV)
		{
			myRijndael_ = new RijndaelManaged();
			myRijndael_.Mode = CipherMode.CBC;
			myRijndael_.Padding = PaddingMode.None;
			key_ = key;
			IV_ = IV;
		}

		/// <summary>
		/// convert system String to ByteArray.
		/// </summary>
		/// <param name="str">string to convert.  </param>
		public byte[] StrToByteArray(String str)
		{
			// One byte per char: each char keeps only its low 8 bits, so the array is str.Length
			// long.
			byte[] bArray = new byte[str.Length];
			
			for(int i = 0; i < str.Length; i++)
				bArray[i] = (byte) str[i];

			return bArray;
		}

		/// <summary>
		/// convert byte array to string.
		/// </summary>
		/// <param name="byteArray">array to convert.  </param>
		public string ByteArrayToStr(byte[] byteArray)
		{
			string str = "";

			// Zero bytes are dropped wherever they occur, not only at the end.
			foreach (byte a in byteArray)
				if (!a.Equals((byte)0))
					str = str + (char) a;
			return str;
		}

		public byte[] CreateAESKey(string str)
		{
			// RijndaelManaged defaults to a 256-bit key, which is 32 bytes. For example, a 5-char
			// name gets 27 trailing spaces and a 40-char name is cut to 32.
			int keyLength = myRijndael_.KeySize/8;
			char padChar = ' ';

			if(str.Length > keyLength)
				str = str.Substring(0, keyLength);

			else if(str.Length < keyLength)
				str = str.PadRight(keyLength, padChar);
			
			return StrToByteArray(str);
		}

		public string Decrypt(byte[] encrypted)
		{
			ICryptoTransform decryptor = myRijndael_.CreateDecryptor(key_, IV_);
			string outStr = null;

			MemoryStream msDecrypt = new MemoryStream(encrypted);
			CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

			// With no padding the plaintext is as long as the ciphertext, and the input length
			// must be a multiple of 16 bytes.
			byte[] DecryptedText = new byte[encrypted.Length];
			try
			{
				csDecrypt.Read(DecryptedText, 0, DecryptedText.Length);
				outStr = ByteArrayToStr(DecryptedText);
			}
			catch(Exception){}

			// Null when the read throws.
			return outStr;
		}
	}
}
