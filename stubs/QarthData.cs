// Stand-in for the Qarth framework's saved-data parts: dirty tracking, data classes that
// DataClassHandler reads and writes as JSON under persistentDataPath, EInt, BigInteger and the
// time and string extensions.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Qarth
{
    public class DataDirtyRecorder
    {
        public bool isDirty;
    }

    public class DataDirtyHandler
    {
        protected DataDirtyRecorder m_Recorder;

        public void SetDirtyRecorder(DataDirtyRecorder recorder)
        {
            m_Recorder = recorder;
        }

        public void SetDataDirty()
        {
            if (m_Recorder != null)
            {
                m_Recorder.isDirty = true;
            }
        }
    }

    public abstract class IDataClass : DataDirtyHandler
    {
        public abstract void InitWithEmptyData();

        public abstract void OnDataLoadFinish();
    }

    public static class PlayerInfoMgr
    {
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();
    }

    /// <summary>
    /// T is read from persistentDataPath/T.json, or made new with InitWithEmptyData when there is no
    /// file; OnDataLoadFinish follows either way.
    /// </summary>
    public static class DataClassHandler<T> where T : IDataClass, new()
    {
        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };
        private static T s_Data;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        public static T data
        {
            get
            {
                if (s_Data == null)
                {
                    Load();
                }
                return s_Data;
            }
        }

        public static void Load()
        {
            if (File.Exists(FilePath))
            {
                s_Data = JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath), s_Options);
            }
            else
            {
                s_Data = new T();
                s_Data.InitWithEmptyData();
            }
            s_Data.OnDataLoadFinish();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data, s_Options));
            PlayerInfoMgr.dataDirtyRecorder.isDirty = false;
        }
    }

    public struct EInt
    {
        public int value;

        public static implicit operator EInt(int value)
        {
            return new EInt { value = value };
        }

        public static implicit operator int(EInt e)
        {
            return e.value;
        }
    }

    public struct BigInteger
    {
        private System.Numerics.BigInteger m_Value;

        public BigInteger(string value)
        {
            m_Value = System.Numerics.BigInteger.Parse(value);
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger { m_Value = a.m_Value + b.m_Value };
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }

    public static class CustomExtensions
    {
        public static string GetTimeStampUni()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        }

        public static string GetTimeStampUniSec()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }

        public static DateTime GetTimeFromTimestamp(this string milliseconds)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(milliseconds)).UtcDateTime;
        }

        /// <summary>
        /// Whole days since the date kept under this PlayerPrefs key, then keeps today; 0 the first time.
        /// </summary>
        public static long CheckIsNewDay(this string key)
        {
            string t_Saved = PlayerPrefs.GetString(key);
            PlayerPrefs.SetString(key, DateTime.Today.ToString("yyyy-MM-dd"));
            return string.IsNullOrEmpty(t_Saved) ? 0 : (long)(DateTime.Today - DateTime.Parse(t_Saved)).TotalDays;
        }

        public static T GetStringEnum<T>(this string value) where T : struct
        {
            return Enum.Parse<T>(value);
        }
    }
}
