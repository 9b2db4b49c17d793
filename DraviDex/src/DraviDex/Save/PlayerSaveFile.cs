/*
 * Writes and reads the player's save as JSON text in one file, optionally AES-encrypted with a
 * fixed key and IV. Failures are reported through the Failed event with an ErrorCode number.
 * Encryption and PlayerName are shared static settings, so callers set them before SaveFile or
 * LoadFile. A missing or empty file loads as a fresh PlayerSaveData. Null is returned when the
 * text cannot be parsed in the current mode, and, when encryption is off, also not in the
 * encrypted mode.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using BRARIMEX.Security.Cryptography;
using UnityEngine;

namespace DraviDex.Save
{
	public static class PlayerSaveFile
	{
		public enum ErrorCode
		{
			FailOpenJSON,
			FailedEncrypt,
			SaveEmptyFile,
		}

		public static string PlayerName
		{
			// A null name falls back to "PlayerData", giving e.g. "PlayerData.brarimex".
			get { return _playerName ?? "PlayerData"; }
			set { _playerName = value; }
		}

		public static string Filename
		{
			get
			{
				// In the editor the file sits in Application.dataPath; builds use the per-user
				// persistentDataPath.
				var path = Application.isEditor ? Application.dataPath : Application.persistentDataPath;
				return Path.Combine(path, PlayerName + ".brarimex");
			}
		}

		public enum Action
		{
			Save,
			Load
		};

		private const string Key = "SAVE_ENCRYPTION_KEY_PLACEHOLDER";
		private const string IV = "SAVE_ENCRYPTION_IV_PLACEHOLDER";

		public static bool Encryption { get; set; }

		public delegate void PlayerSaveCallback(Action action, string message = null);

		public static event PlayerSaveCallback Failed;

		private static string _playerName;

		public static void SaveFile(IPlayerSaveData data)
		{
			// Flushes Unity PlayerPrefs to disk alongside the file save.
			PlayerPrefs.Save();
			
			var jsonText = string.Empty;
			// Chosen before writing. An existing file is truncated so bytes from a longer old save
			// cannot trail the new text; otherwise CreateNew makes it.
			var fileMode = File.Exists(Filename) ? FileMode.Truncate : FileMode.CreateNew;

			try
			{
				jsonText = new PlayerSaveJObject(data).ToString();
			}
			catch (Exception e)
			{
				Debug.LogError("JSON Save Failed: " + e.Message);
			}

			// A serialization exception leaves jsonText empty, so both failure kinds end here and
			// report "ERROR = 0" (FailOpenJSON).
			if (string.IsNullOrEmpty(jsonText))
			{
				Debug.LogError("Game Save Failed! ERR: Failed to create JSON text.");
				OnFailed(Action.Save, string.Format("ERROR = {0}", (int)ErrorCode.FailOpenJSON));
				return;
			}

			//encrypt text
			string encryptedText;

			if (Encryption)
			{
				try
				{
					encryptedText = CryptoUtility.Encrypt<AesManaged>(jsonText, Key, IV);
				}
				catch (Exception e)
				{
					Debug.LogError("Encryption Failed: " + e.Message);
					Debug.LogError("Game Save Failed! ERR: Failed to encrypt data.");
					OnFailed(Action.Save, string.Format("ERROR = {0}", (int)ErrorCode.FailedEncrypt));
					return;
				}
			}
			else
			{
				encryptedText = jsonText;
			}


			//writing to file
			if (!string.IsNullOrEmpty(encryptedText))
			{
				using (var fileStream = File.Open(Filename, fileMode))
				{
					using (var outputStream = new StreamWriter(fileStream))
					{
						outputStream.Write(encryptedText);
						outputStream.Flush();
					}
				}
			}
			else
			{
				Debug.LogError("Game Save Failed! ERR: Trying to save empty file.");
				OnFailed(Action.Save, string.Format("ERROR = {0}", (int)ErrorCode.SaveEmptyFile));
			}
		}

		public static IPlayerSaveData LoadFile()
		{
			if (!File.Exists(Filename))
			{
				Debug.Log("Save File not exist by path: " + Filename);
				return new PlayerSaveData();
			}
			
			//read file
			string fileText;
			using (var fileStream = File.Open(Filename, FileMode.OpenOrCreate))
			{
				using (var streamReader = new StreamReader(fileStream))
				{
					fileText = streamReader.ReadToEnd();
				}
			}


			if (string.IsNullOrEmpty(fileText))
			{
				Debug.Log("Save File is empty by path: " + Filename);
				return new PlayerSaveData();
			}
			
			//Decrypt
			var decryptedText = string.Empty;

			if (Encryption)
			{
				try
				{
					decryptedText = CryptoUtility.Decrypt<AesManaged>(fileText, Key, IV);
				}
				catch (Exception e)
				{
					Debug.LogError("Decryption Failed: " + e.Message);
					// An undecryptable file is passed on unchanged, so a plain-text save still
					// gets a parse attempt while encryption is on.
					decryptedText = fileText;
				}
			}
			else
			{
				decryptedText = fileText;
			}

			try
			{
				return new PlayerSaveJObject(decryptedText);
			}
			catch (Exception e)
			{
				//Try to read with opposite encryption mode
				if (!Encryption)
				{
					Debug.Log("Encryption mode is currently switched OFF. Attempt to switch encryption mode ON an load file once more.");
					
					try
					{
						// Retries the whole load treating the file as encrypted. Inside the retry
						// Encryption is true, so a second parse failure takes the error path
						// instead of recursing again. The finally restores the off setting whether
						// the retry returns data, returns null or throws.
						Encryption = true;
						var result = LoadFile();
						Debug.Log("File load succeeded with Encryption turned ON!");
						return result;
					}
					finally
					{
						Encryption = false;
					}
				}
				
				Debug.LogError("JSON Load Failed: " + e.Message);
				// A failed load raises the event, and null is returned to the caller.
				OnFailed(Action.Load, string.Format("ERROR = {0}", (int)ErrorCode.FailOpenJSON));
				return null;
			}
			
		}

		/// <summary>
		/// Raises Failed only when there are subscribers; otherwise the failure is just logged.
		/// </summary>
		private static void OnFailed(Action action, string message = null)
		{
			if (Failed != null)
			{
				Failed(action, message);
			}
		}
	}
}
