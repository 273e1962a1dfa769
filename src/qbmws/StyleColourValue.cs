/*
 * Stores a named RGB colour with tint and shade, and clamps every component into 0–255 both on
 * construction and on each set. It renders the colour in one of two forms: a CSS class rule or a
 * bare hex value ending in a semicolon. Both forms are built from ToHex.
 */
using System;
using System.Text;

namespace qbmws
{
    // Colour components are held as byte values (0 to 255) and written out as CSS hex colours
    internal class StyleColourValue
    {
        private String name;
        private int red;
        private int green;
        private int blue;
        private int tint;
        private int shade;

        public StyleColourValue(String name, int red, int green, int blue, int tint, int shade)
        {
            this.name = name;
            // The constructor clamps as well as the setters do, so no way of creating or changing
            // the object leaves a field outside 0–255.
            this.red = Clamp(red);
            this.green = Clamp(green);
            this.blue = Clamp(blue);
            this.tint = Clamp(tint);
            this.shade = Clamp(shade);
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Red
        {
            get { return red; }
            set { red = Clamp(value); }
        }

        public int Green
        {
            get { return green; }
            set { green = Clamp(value); }
        }

        public int Blue
        {
            get { return blue; }
            set { blue = Clamp(value); }
        }

        public int Tint
        {
            get { return tint; }
            set { tint = Clamp(value); }
        }

        public int Shade
        {
            get { return shade; }
            set { shade = Clamp(value); }
        }

        private string ToHex()
        {
            // Each component is formatted as two uppercase hex digits, and clamping guarantees
            // exactly two: red 255, green 128, blue 0 gives "FF8000".
            return Red.ToString("X2") + Green.ToString("X2") + Blue.ToString("X2");
        }

        public string ToCss()
        {
            var builder = new StringBuilder();

            // The name is inserted as given after a dot, and a tab separates selector from block:
            // name "warn" with red 255 gives ".warn\t{color: #FF0000;}".
            builder.Append("." + Name + "\t" + "{color: #" + ToHex() + ";}");
            return builder.ToString();
        }

        internal String ToHexValue()
        {
            return ToHex() + ";";
        }

        /// <summary>
        /// Out-of-range input is pinned to the nearest bound rather than rejected, so -5 becomes 0
        /// and 300 becomes 255.
        /// </summary>
        private int Clamp(int value)
        {
            if (value < 0) return 0;
            if (value > 255) return 255;
            return value;
        }
    }
}
