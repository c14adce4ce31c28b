/*
 * Defines shared UI colors and converts between colors and hex strings. colorToHex writes six
 * uppercase hex digits and drops alpha. hexToColor accepts six or eight digits, with an optional
 * "#" or "0x" prefix.
 */
using UnityEngine;
using System.Globalization;

public static class UIColors
{
	public static readonly Color Red = new Color(0.97f, 0.13f, 0.17f);
	public static readonly Color Blue = new Color(0.34f, 0f, 0.93f);

	public static readonly Color Brown = new Color(0.54f, 0.4f, 0.22f);
	public static readonly Color Upgrade = new Color(1f, 0.74f, 0.17f);
	public static readonly Color Disable = new Color(0.71f, 0.66f, 0.6f);

	public static string colorToHex( Color32 color )
	{
		// Each channel is two uppercase digits. For example, (255,128,0) gives "FF8000".
		string hex = color.r.ToString( "X2" ) + color.g.ToString( "X2" ) + color.b.ToString( "X2" );
		return hex;
	}
	
	public static Color hexToColor( string hex )
	{
		hex = hex.Replace( "0x", string.Empty );
		hex = hex.Replace( "#", string.Empty );
		// Alpha defaults to opaque when only six digits are given. For example, "#FF8000" gives
		// r=255, g=128, b=0, a=255.
		byte a = 255;
		// Needs at least six hex digits after the prefixes are stripped; Substring throws
		// otherwise.
		byte r = byte.Parse( hex.Substring( 0, 2 ), NumberStyles.HexNumber );
		byte g = byte.Parse( hex.Substring( 2, 2 ), NumberStyles.HexNumber );
		byte b = byte.Parse( hex.Substring( 4, 2 ), NumberStyles.HexNumber );
		if( hex.Length == 8 )
		{
			a = byte.Parse( hex.Substring( 6, 2 ), NumberStyles.HexNumber );
		}
		// The Color32 result converts implicitly to Color on return.
		return new Color32( r, g, b, a );
	}
}
