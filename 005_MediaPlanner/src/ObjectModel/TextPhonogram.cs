using System;
using System.Collections.Generic;
using MediaPlanner.Properties;

namespace MediaPlanner.ObjectModel
{
    /// <summary>
    /// An external phonogram defined by a text and a duration, passing -1 to the base constructor.
    /// The text starts as a placeholder. GetParameters returns both values under the keys "text"
    /// and "duration".
    /// </summary>
    public class TextPhonogram : ExternalPhonogram
    {
        private string text;        
        private int duration;

        public TextPhonogram() : base(-1)
        {
            text = "Phonogram text";
        }

        public override string Text
        {
            get { return text; }
            set 
            { 
                text = value;                 
            }
        }

        public override int Duration
        {
            get { return duration; }
            set 
            {
                // Negative durations throw; zero is accepted.
                if (value < 0)
                    throw new Exception("Значение длительности не д.б. <0");
                duration = value;
            }
        }

        public override Dictionary<string, object> GetParameters()
        {
            return new Dictionary<string, object>
            {
                {"text", Text},
                {"duration", Duration}
            };
        }

        public override string ToString()
        {
             // Prefixes the text with a localized label in square brackets.
             return $"[{Resources.Str_TextItemName}] {text}";
        }
    }
}
