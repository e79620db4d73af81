/*
 * Keeps a daily streak and a bit set of bonus flags in PlayerPrefs, signed by an MD5 hash of the
 * values plus a fixed string. The constructor loads the values and, when hash is requested, resets
 * them if the stored hash doesn't match. It then zeroes the streak unless the last recorded day is
 * today or yesterday. Callers change the fields through UpdateToday and SetBonus and must call
 * SaveBonus to store them with a fresh hash.
 */
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class Bonus
{
	public int year;
	public int day;
	public int row;
	public int bonus;

	public Bonus(bool hash)
	{
		year = PlayerPrefs.GetInt("DayRowYear", 0);
		day = PlayerPrefs.GetInt("DayRowDay", 0);
		row = PlayerPrefs.GetInt("DayRow", 0);
		bonus = PlayerPrefs.GetInt("Bonus", 0);
		if(hash && HashBonus() != PlayerPrefs.GetString("HashBonus", string.Empty)) 
		{
			ResetBonus();
		}
		if(!CheckToday() && !CheckYesterday() )
		{
			row = 0;
		}
	}

	public void SaveBonus()
	{
		PlayerPrefs.SetInt("DayRowYear", year);
		PlayerPrefs.SetInt("DayRowDay", day);
		PlayerPrefs.SetInt("DayRow", row);
		PlayerPrefs.SetInt("Bonus", bonus);
		PlayerPrefs.SetString("HashBonus", HashBonus());
	}

	public void UpdateToday()
	{
		year = DateTime.Now.Year;
		day = DateTime.Now.DayOfYear;
		// Increments unconditionally; whether today was already counted is left to the caller, via
		// CheckToday.
		row ++;
	}

	public bool CheckToday()
	{
		if(year == DateTime.Now.Year)
		{
			if(day == DateTime.Now.DayOfYear)
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckYesterday()
	{
		// On the first day of the year, yesterday is the last day of the previous year: day 366 if
		// that year is divisible by 4, otherwise 365.
		if(DateTime.Now.DayOfYear == 1) //January 1st, Year Transfer
		{
			if(year % 4 == 0)
			{
				if(year == DateTime.Now.Year - 1 && day == 366)
				{
					return true;
				}
			}
			else
			{
				if(year == DateTime.Now.Year - 1 && day == 365)
				{
					return true;
				}
			}
		}
		else
		{
			if(year == DateTime.Now.Year)
			{
				if(day == DateTime.Now.DayOfYear - 1)
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool CheckBonus(int nr)
	{
        // Shift binds tighter than &, so this tests bit nr, e.g. nr 3 against bonus 10 (binary
        // 1010) gives true.
        return ((bonus & 1 << nr) > 0);
    }

	public void SetBonus(int nr)
	{
        bonus = bonus | 1 << nr;
    }

    private void ResetBonus()
    {
		Debug.Log("Reset Bonus");
		PlayerPrefs.DeleteKey("DayRowYear");
		PlayerPrefs.DeleteKey("DayRowDay");
		PlayerPrefs.DeleteKey("DayRow");
		year = 0;
		day = 0;
		row = 0;
		// A reset sets bits 0 through 15 (value 65535), so CheckBonus reports each of those flags
		// as set.
		bonus = (1 << 16) - 1;
		PlayerPrefs.SetInt("Bonus", bonus);
		// The fields now hold the values just written, so the hash matches them on the next load.
		PlayerPrefs.SetString("HashBonus", HashBonus());
	}

	private string HashBonus()
	{
		string secret = "756225";
		// The hash covers all four fields, so changing any stored value without recomputing the
		// hash triggers a reset on a hashed load.
		string original = year.ToString() + day.ToString() + row.ToString() + bonus.ToString() + secret;
		return CalculateMD5Hash(original);
    }

	private string CalculateMD5Hash(string originalKey)
	{
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(originalKey);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hash = md5.ComputeHash(inputBytes);
        
        StringBuilder sb = new StringBuilder();
        foreach (byte t in hash)
        {
            // Two lowercase hex digits per byte, giving 32 characters for the 16-byte MD5 digest.
            sb.Append(t.ToString("x2").ToLower());
        }
        return sb.ToString(); 
    }
}
