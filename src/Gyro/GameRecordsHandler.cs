/*
 * Stores encoded game records either in UserPrefs under "record" plus the level ID, or as text
 * files in a Recordings folder under the persistent data path. Both loaders return null for empty
 * text and otherwise a GameRecord that may be invalid, so callers check isValid.
 */
namespace Gyro
{
	using System;
	using System.IO;
	using UnityEngine;
	
	public static class GameRecordsHandler
	{
		private const string keyPrefix = "record";

		public static void SaveGameRecord(int levelID, string encodedGameRecord)
		{
			SaveToPlayerPrefs(levelID, encodedGameRecord);
		}
		
		public static GameRecord LoadGameRecord(int levelID)
		{
			return LoadFromPlayerPrefs(levelID);
		}
		
		static void SaveToPlayerPrefs(int levelID, string encodedGameRecord)
		{
			string key = keyPrefix + levelID;
			UserPrefs.SetString(key, encodedGameRecord);
		}
		
		static GameRecord LoadFromPlayerPrefs(int levelID)
		{
			string key = keyPrefix + levelID;
			string encodedGameRecord = UserPrefs.GetString(key, string.Empty);
			return encodedGameRecord == string.Empty ? null : new GameRecord(encodedGameRecord);
		}
		
		/// <summary>
		/// Creates the folder on demand, so saving, loading and deleting can assume it exists.
		/// </summary>
		static string GetFilePath()
		{
			string filePath = Path.Combine(Application.persistentDataPath, "Temp/Recordings");
			if (!Directory.Exists(filePath)) {
				Directory.CreateDirectory(filePath);
			}
			return filePath;
		}
		
		/// <summary>
		/// Any exception, including one from creating the folder, returns false.
		/// </summary>
		public static bool SaveToFile(GameRecord gameRecord, string fileName)
		{
			try {
				string filePath = GetFilePath();
				File.WriteAllText(Path.Combine(filePath, fileName), gameRecord.Encode());
                return true;
            } catch(Exception) {
				return false;
			}
		}
		
		public static GameRecord LoadFromFile(string fileName)
		{
			try {
				string filePath = GetFilePath();
				string encodedGameRecord = File.ReadAllText(Path.Combine(filePath, fileName));
				return encodedGameRecord == string.Empty ? null : new GameRecord(encodedGameRecord);
			} catch(Exception) {
				return null;
			}
		}
		
		/// <summary>
		/// File.Delete does not throw for a missing file, so deleting an absent record returns
		/// true.
		/// </summary>
		public static bool DeleteGameRecordFile(string fileName)
		{
			string filePath = GetFilePath();
			try {
				File.Delete(Path.Combine(filePath, fileName));
                return true;
            } catch(Exception) {
				return false;
			}
		}
	}
}
