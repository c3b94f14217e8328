using System;
using UnityEngine;
using System.Globalization;

/// <summary>
/// String manager.
/// A class to manage strings.
/// </summary>
public class StringManager
{
	/// <summary>
	/// Replace the specified chr.
	/// </summary>
	/// <param name='chr'>
	/// Chr.
	/// </param>
	public static char Replace(char chr)
	{
		// Only lowercase accented letters are mapped. Uppercase ones and any letter not listed are
		// returned unchanged.
		if(chr == 'à' || chr == 'â' || chr == 'ä')
			return 'a';
		if(chr == 'è' || chr == 'ê' || chr == 'é' || chr == 'ë')
			return 'e';
		if(chr == 'î' || chr == 'ï')
			return 'i';
		if(chr == 'ô' || chr == 'ö')
			return 'o';
		if(chr == 'ù' || chr == 'û' || chr == 'ü')
			return 'u';
		if(chr == 'ÿ')
			return 'y';
		if(chr == 'ç')
			return 'c';
		return chr;
	}

	/// <summary>
	/// Determines whether the given char is a letter.
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	/// <param name="chr">
	/// A <see cref="System.Char"/>
	/// </param>
	public static bool IsLetter(char chr)
	{
		// ASCII only, so 'é' returns false unless it is passed through Replace first.
		return (chr >= 'a' && chr <= 'z') || (chr >= 'A' && chr <= 'Z');
	}
	
	/// <summary>
	/// Determines whether the given char is a number
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	/// <param name="chr">
	/// A <see cref="System.Char"/>
	/// </param>
	public static bool IsNumber(char chr)
	{
		return chr >= '0' && chr <= '9';
	}
	
	/// <summary>
	/// IS the given char an authorized symbol.
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	/// <param name="chr">
	/// A <see cref="System.Char"/>
	/// </param>
	public static bool IsSymbol(char chr)
	{
		// Only these three punctuation characters count; space and all others return false.
		return chr == '_' || chr == '-' || chr == '.' ;
	}
	
	/// <summary>
	/// Convert a color into a string.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/>
	/// </returns>
	/// <param name="c">
	/// A <see cref="Color"/>
	/// </param>
	public static string ColorToString( Color c ){
		// Invariant culture with F3 gives '.' decimals and three places. For example, red is
		// "1.000,0.000,0.000,1.000". Commas separate components so StringToColor can split them
		// back. Values survive a round trip only to three decimals.
		return c.r.ToString("F3", CultureInfo.InvariantCulture.NumberFormat) + "," + c.g.ToString("F3", CultureInfo.InvariantCulture.NumberFormat) + "," + c.b.ToString("F3", CultureInfo.InvariantCulture.NumberFormat) + "," + c.a.ToString("F3", CultureInfo.InvariantCulture.NumberFormat);
    }
	
	/// <summary>
	/// Convert a string with the given format {r,g,b,a} into a color.
	/// </summary>
	/// <returns>
	/// A <see cref="Color"/>the converted color. All values are set to 0 if the given string isn t correctly formated (returning a black transparent color).
	/// </returns>
	/// <param name="str">
	/// A <see cref="System.String"/> a string with the following format: {r,g,b,a} where each value is a float and and R G B A value is a part of the color (eg The string red is: {1.0,0.0,0.0,1.0}).
	/// </param>
	public static Color StringToColor( string str ){
		string[] values = str.Split(',');
		if(values.Length != 4)
			return new Color(0f, 0f, 0f, 0f);
		return new Color{ r = (float)Convert.ToDouble(values[0], CultureInfo.InvariantCulture), g = (float)Convert.ToDouble(values[1], CultureInfo.InvariantCulture), b = (float)Convert.ToDouble(values[2], CultureInfo.InvariantCulture), a = (float)Convert.ToDouble(values[3], CultureInfo.InvariantCulture) };
	}
}
