using System;
using System.Collections.Generic;
using Fenriria.Lib.Common;

namespace Fenriria.Lib.TIOMessage.Core
{
    /// <summary>
    /// Maps enum members to telegram text and back, optionally stripping a shared member-name
    /// prefix. T must be an enum; the private constructor throws otherwise, because the struct
    /// constraint alone admits any value type.
    /// </summary>
    public class EnumConverter<T> where T : struct
    {
        private readonly AutoDetection m_AutoDetection;
        private readonly TextContent m_TextContent;
        private readonly string m_Prefix;
        private readonly bool m_IgnoreCase = true;

        List<string> m_Names;
        T[] m_Values;

        /// <summary>
        /// Privater Konstruktor
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="textContent"></param>
        /// <param name="autoDetection"></param>
        EnumConverter(string prefix, TextContent textContent, AutoDetection autoDetection)
        {
            if (!typeof(T).IsEnum) throw new Exception("T " + typeof(T).Name + " is not an enum");
            m_Prefix = prefix;
            m_TextContent = textContent;
            m_AutoDetection = autoDetection;
        }

        /// <summary>
        /// Öffentlicher Konstruktor
        /// </summary>
        /// <param name="prefix">Prefix der im Enum vor dem Wert steht</param>
        public EnumConverter(string prefix) : this(prefix, TextContent.Default, AutoDetection.No) { }

        /// <summary>
        /// Kontruktor mit automatischer Erkennung
        /// </summary>
        public EnumConverter(AutoDetection autoDetection, string prefix = null, TextContent textContent = TextContent.Default) : 
                this(prefix, textContent, autoDetection) { }

        /// <inheritdoc />
        public EnumConverter() : this("", TextContent.Default, AutoDetection.No) { }

        string RemovePrefix(string value)
        {
            if (!string.IsNullOrEmpty(m_Prefix) && value.StartsWith(m_Prefix))
            {
                // Only a name that starts with the prefix loses it; an undefined number or a
                // combination of flags is kept as it is.
                value = value.Remove(0, m_Prefix.Length);
            }

            return value;
        }

        string AddPrefix(string value)
        {
            if (!string.IsNullOrEmpty(m_Prefix))
            {
                value = m_Prefix + value;
            }
            return value;
        }


        /// <summary>
        /// Konvertiert den Wert in einen definierten String
        /// </summary>
        public string ToString(T value)
        {
            string result = value.ToString();
            result = RemovePrefix(result);
            switch (m_TextContent)
            {
                case TextContent.Lower:
                    result = result.ToLower();
                    break;
                case TextContent.Upper:
                    result = result.ToUpper();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Konvertiert den String in einen definierten Wert
        /// </summary>
        public T ToEnum(string value)
        {
            T? result = null;
            if (this.m_AutoDetection != AutoDetection.No)
            {
                // The lower-cased name list and the value array are built once on first use and
                // indexed in parallel, so both must come from the same enum in declaration order.
                if (this.m_Names == null)
                {
                    this.m_Names = new List<string>();
                    foreach (string name in Enum.GetNames(typeof(T)))
                    {
                        this.m_Names.Add(name.ToLower());
                    }
                    this.m_Values = (T[])Enum.GetValues(typeof(T));
                }
                value = value.ToLower();
                // A member of exactly that name wins; else the first declared member that contains
                // the text. An empty text matches none.
                int exact = this.m_Names.IndexOf(value);
                if (exact >= 0)
                    result = this.m_Values[exact];
                for (int i = 0; i < this.m_Names.Count && result == null && value != ""; i++)
                {
                    if (this.m_Names[i].Contains(value))
                    {
                        result = this.m_Values[i];
                        break;
                    }
                }
            }
            else
            {
                value = AddPrefix(value);
                try
                {
                    result = (T)Enum.Parse(typeof(T), value, m_IgnoreCase);
                }
                catch (Exception e)
                {
                }
            }
            // A text that names no member gives default(T), the member with value 0, and is logged.
            if (result == null)
                Log.Error(this, "{0} is no member of {1}", value, typeof(T).Name);

            return result.GetValueOrDefault();
        }
    }
}
