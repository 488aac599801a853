using System;
using System.Collections;

namespace BelraBex
{
    /// <summary>
    /// One attribute of an HTML tag: its name, its value (null when the attribute has none) and the
    /// quote character that delimited it ('\0' when unquoted). ParseHTML copies these with Clone.
    /// </summary>
    public class Attribute : ICloneable
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public char Delim { get; set; }

        public Attribute(string pName, string pValue, char pDelim)
        {
            Name = pName;
            Value = pValue;
            Delim = pDelim;
        }

        public Attribute() : this("", "", '\0') { }

        public virtual object Clone()
        {
            return new Attribute(Name, Value, Delim);
        }
    }

    /// <summary>
    /// A tag: its name (held in Name) and its attributes in the order they were read. The indexer
    /// gives null past the last attribute, which is how ParseHTML.BuildTag finds the end.
    /// </summary>
    public class AttributeList : Attribute
    {
        private readonly ArrayList mList = new ArrayList();

        public ArrayList List { get { return mList; } }
        public int Count { get { return mList.Count; } }

        public Attribute this[int pIndex]
        {
            get { return (pIndex >= 0 && pIndex < mList.Count) ? (Attribute)mList[pIndex] : null; }
        }

        public void Add(Attribute pAttribute)
        {
            mList.Add(pAttribute);
        }

        public void Clear()
        {
            mList.Clear();
        }

        public override object Clone()
        {
            AttributeList lCopy = new AttributeList();
            lCopy.Name = Name;
            foreach (Attribute a in mList)
                lCopy.Add((Attribute)a.Clone());
            return lCopy;
        }
    }

    /// <summary>
    /// The reading side of ParseHTML: the source text, the current position in it, and the name,
    /// value and delimiter of the attribute being read. Reading past the end gives '\0'.
    /// </summary>
    public class Parse : AttributeList
    {
        private string mSource = "";
        private int mIdx;
        protected string m_tag = "";

        public string Source
        {
            get { return mSource; }
            set { mSource = value ?? ""; mIdx = 0; }
        }

        public string ParseName { get; set; }
        public string ParseValue { get; set; }
        public char ParseDelim { get; set; }

        public static bool IsWhiteSpace(char pChar)
        {
            return pChar == ' ' || pChar == '\t' || pChar == '\r' || pChar == '\n';
        }

        public bool Eof()
        {
            return mIdx >= mSource.Length;
        }

        public char GetCurrentChar()
        {
            return GetCurrentChar(0);
        }

        public char GetCurrentChar(int pPeek)
        {
            return (mIdx + pPeek < mSource.Length) ? mSource[mIdx + pPeek] : '\0';
        }

        public void Advance()
        {
            mIdx++;
        }

        /// <summary>Returns the current character and moves past it.</summary>
        public char AdvanceCurrentChar()
        {
            char c = GetCurrentChar();
            mIdx++;
            return c;
        }

        public void EatWhiteSpace()
        {
            while (!Eof() && IsWhiteSpace(GetCurrentChar()))
                mIdx++;
        }

        /// <summary>Reads a name up to whitespace, '=' or '&gt;', and the whitespace after it.</summary>
        public void ParseAttributeName()
        {
            EatWhiteSpace();
            while (!Eof() && !IsWhiteSpace(GetCurrentChar()) && GetCurrentChar() != '=' && GetCurrentChar() != '>')
            {
                ParseName += GetCurrentChar().ToString();
                mIdx++;
            }
            EatWhiteSpace();
        }

        /// <summary>
        /// Reads "=value", "='value'" or "=\"value\"". Without '=' the attribute has no value
        /// (ParseValue null) and one character is stepped over, so the caller's loop always moves on.
        /// </summary>
        public void ParseAttributeValue()
        {
            if (GetCurrentChar() != '=')
            {
                ParseValue = null;
                if (!Eof() && GetCurrentChar() != '>' && ParseName.Length == 0)
                    mIdx++;
                return;
            }
            mIdx++;
            EatWhiteSpace();
            if (GetCurrentChar() == '\'' || GetCurrentChar() == '"')
            {
                ParseDelim = GetCurrentChar();
                mIdx++;
                while (!Eof() && GetCurrentChar() != ParseDelim)
                {
                    ParseValue += GetCurrentChar().ToString();
                    mIdx++;
                }
                mIdx++;
            }
            else
            {
                while (!Eof() && !IsWhiteSpace(GetCurrentChar()) && GetCurrentChar() != '>')
                {
                    ParseValue += GetCurrentChar().ToString();
                    mIdx++;
                }
            }
            EatWhiteSpace();
        }

        public void AddAttribute()
        {
            Add(new Attribute(ParseName, ParseValue, ParseDelim));
        }
    }
}
