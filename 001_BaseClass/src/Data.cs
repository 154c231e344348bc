/*
 * Converts loosely typed values into numbers, strings, booleans and dates without throwing. Each
 * getter wraps a Convert call and returns a fallback on failure: 0, false, an empty string, or
 * 1900-1-1 for dates. The date-string methods show 1900-1-1 as empty, which matches the date
 * GetDateTime returns for null or unparseable input.
 */
using System;
using System.Data;
using Microsoft.VisualBasic;
using GemBox.ExcelLite;
namespace BaseClass
{
	/// <summary>
	/// 数据转化类
	/// </summary>
	public class Data
	{	
		public static int GetInt(object obj)
		{
			try
			{
				// Text such as "12.5" fails to parse here and yields 0, while a boxed double is
				// rounded.
				return Convert.ToInt32(obj);
			}
			catch
			{
				return 0;
			}
		}
		public static byte GetByte(object obj)
		{
			try
			{
				return Convert.ToByte(obj);
			}
			catch
			{
				return 0;
			}

		}
		public static short GetShort(object obj)
		{
			try
			{
				return Convert.ToInt16(obj);
			}
			catch
			{
				return 0;
			}
		}
		public static long GetLong(object obj)
		{
			try
			{
				return Convert.ToInt64(obj);
			}
			catch
			{
				return 0;
			}
		}
		public static string GetString(object obj)	
		{
			if (obj!=null)
			{				 
				return obj.ToString();
			}
			else				
				return "";
		}
		public static float GetFloat(object obj)
		{
			// A double beyond float range becomes infinity rather than 0.
			return (float)Data.GetDouble(obj);
		}
		public static double GetDouble(object obj)
		{
			try
			{
				return Convert.ToDouble(obj);
			}
			catch
			{
				return 0;
			}
		}
		/// <summary>
		/// 指定小数点位数
		/// </summary>
		/// <param name="obj">double</param>
		/// <param name="precision">小数点位数</param>
		/// <returns></returns>
		public static double GetDouble(object obj,int precision)
		{
			// Rounds by fixed-point formatting and reparsing, e.g. 3.14159 with precision 2 gives
			// "3.14" and then 3.14.
			return Data.GetDouble(Data.GetDouble(obj).ToString("F"+precision.ToString()));
		}

		public static bool GetBit(object obj)
		{
			try
			{
				return Convert.ToBoolean(obj);
			}
			catch
			{
				return false;
			}
		}
		public static string GetSmallDateTimeStr(object obj)
		{
			try
			{
				string strDateTime=Convert.ToDateTime(obj).ToShortDateString();
			
				// Compares text, so this only matches when the current culture's short date format
				// renders that date exactly this way.
				if (strDateTime=="1900-1-1")
				{					
					return "";
				}
				else
				return strDateTime;

			}
			catch
			{
				return "";
			}
		}

		public static string GetDateTimeStr(object obj)
		{
			try
			{
				DateTime dt=Convert.ToDateTime(obj);			
		
				DateTime DefaultDataTime=DateTime.Parse("1900-1-1");
				// Days truncates, so any time less than a whole day either side of 1900-1-1 counts
				// as empty.
				if ((dt-DefaultDataTime).Days==0)
				{	
					return "";
				}
				return dt.ToString();
			}
			catch
			{
				return "";
			}
		}
		public static DateTime GetDateTime(object obj)
		{
			if (obj==null)
			{				
				return Convert.ToDateTime("1900-1-1");
			}
			try
			{
				return Convert.ToDateTime(obj);
			}
			catch
			{
				return Convert.ToDateTime("1900-1-1");
			}
		}
		public static bool GetBoolean(object obj)
		{
			try
			{
				return Convert.ToBoolean(obj);
			}
			catch
			{
				return false;
			}
		}
	}
}
