// Stand-in for the keyboard-lighting SDK's colour (Corale.Colore.Core.Color): an 8-bit RGB value as a device holds it.
using System;
using System.Globalization;

namespace Corale.Colore.Core
{
	public struct Color : IEquatable<Color>
	{
		private readonly byte r;
		private readonly byte g;
		private readonly byte b;

		/// <summary>A colour from red, green and blue in 0..1 (values outside are clamped).</summary>
		public Color(double red, double green, double blue)
		{
			r = ToByte(red);
			g = ToByte(green);
			b = ToByte(blue);
		}

		/// <summary>
		/// The byte constructor is private in this stub, so callers can get exact byte colours only
		/// from Black, White and Red; Colore's own Color has a public constructor that takes bytes.
		/// </summary>
		private Color(byte red, byte green, byte blue, bool raw)
		{
			r = red;
			g = green;
			b = blue;
		}

		public byte R
		{
			get { return r; }
		}

		public byte G
		{
			get { return g; }
		}

		public byte B
		{
			get { return b; }
		}

		public static Color Black
		{
			get { return new Color(0, 0, 0, true); }
		}

		public static Color White
		{
			get { return new Color(255, 255, 255, true); }
		}

		public static Color Red
		{
			get { return new Color(255, 0, 0, true); }
		}

		private static byte ToByte(double value)
		{
			if (double.IsNaN(value) || value <= 0.0) return 0;
			if (value >= 1.0) return 255;
			return (byte)Math.Round(value * 255.0, MidpointRounding.AwayFromZero);
		}

		public bool Equals(Color other)
		{
			return r == other.r && g == other.g && b == other.b;
		}

		public override bool Equals(object obj)
		{
			return obj is Color && Equals((Color)obj);
		}

		public override int GetHashCode()
		{
			return (r << 16) | (g << 8) | b;
		}

		public static bool operator ==(Color left, Color right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Color left, Color right)
		{
			return !left.Equals(right);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Color(R: {0}, G: {1}, B: {2})", r, g, b);
		}
	}
}
