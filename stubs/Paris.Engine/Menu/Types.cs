// Stand-in for the missing Paris engine: IntString/FloatString (numbers kept with their text, re-formatted only
// when they change) and PropertyVector2 (an editable X/Y pair).
using Microsoft.Xna.Framework;

namespace Paris.Engine.Types
{
    public class IntString
    {
        private int value;
        private string text = "0";

        public int Value
        {
            get { return value; }
            set
            {
                if (value != this.value)
                {
                    this.value = value;
                    text = value.ToString();
                }
            }
        }

        public string StringValue
        {
            get { return text; }
        }
    }

    public class FloatString
    {
        private float value;
        private string format = "{0}";
        private string text = "0";

        public float Value
        {
            get { return value; }
            set
            {
                if (value != this.value)
                {
                    this.value = value;
                    text = string.Format(format, value);
                }
            }
        }

        /// <summary>Composite format with the value as {0}, e.g. "{0:000}".</summary>
        public string Format
        {
            get { return format; }
            set
            {
                format = value;
                text = string.Format(format, this.value);
            }
        }

        /// <summary>The formatted value, or a text set in its place until the value changes.</summary>
        public string StringValue
        {
            get { return text; }
            set { text = value; }
        }
    }

    public class PropertyVector2
    {
        public float X { get; set; }
        public float Y { get; set; }

        public Vector2 Vector
        {
            get { return new Vector2(X, Y); }
        }
    }
}
