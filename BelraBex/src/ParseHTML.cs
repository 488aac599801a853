/*
 * Parses HTML one element at a time on top of the Parse base class, which supplies the character
 * cursor, the attribute list and the scratch fields ParseName, ParseValue and ParseDelim. Callers
 * call Parse repeatedly: text characters come back one by one, while a '<' followed by a letter,
 * '!' or '/' is consumed as a whole tag and signalled by '\0'. After that signal, the tag name
 * sits in m_tag and its attributes in the base list, ready for GetTag to copy or BuildTag to turn
 * back into markup.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace BelraBex
{

    public class ParseHTML : Parse
    {
        /// <summary>
        /// The result is a separate list holding clones of the attributes, so it stays usable after
        /// the next ParseTag call clears this parser's list.
        /// </summary>
        public AttributeList GetTag()
        {
            AttributeList Tag = new AttributeList();

            Tag.Name = m_tag;

            foreach (Attribute a in List)
            {
                Tag.Add((Attribute)a.Clone());
            }

            return Tag;
        }

        /// <summary>
        /// Rebuilds the tag from m_tag and the attributes, stopping at the first index whose
        /// indexer result is null; for example name "a" with attribute href, value "x.htm" and
        /// delimiter '"' gives &lt;a href="x.htm"&gt;.
        /// </summary>
        public string BuildTag()
        {
            string build;

            build = "<";
            build += m_tag;

            for (int c = 0; this[c] != null; c++)
            {
                build += " ";

                // A null value means a bare attribute: only the name is written, still wrapped in
                // the delimiter when one was recorded.
                if (this[c].Value == null)
                {
                    if (this[c].Delim != '\0')
                    {
                        build += this[c].Delim.ToString();
                    }
                    build += this[c].Name;
                    if (this[c].Delim != '\0')
                    {
                        build += this[c].Delim.ToString();
                    }
                }
                else
                {
                    build += this[c].Name;
                    if (this[c].Value != null)
                    {
                        build += "=";
                        if (this[c].Delim != '\0')
                        {
                            build += this[c].Delim.ToString();
                        }
                        build += this[c].Value;
                        if (this[c].Delim != '\0')
                        {
                            build += this[c].Delim.ToString();
                        }
                    }
                }
            }

            build += ">";

            return build;
        }

        /// <summary>
        /// For a comment such as "&lt;!-- hi --&gt;", m_tag becomes "!-- hi --", with carriage
        /// returns dropped, so BuildTag gives back "&lt;!-- hi --&gt;".
        /// </summary>
        protected void ParseTag()
        {
            m_tag = "";

            Clear();

            // Check for comment
            if ((GetCurrentChar() == '!') && (GetCurrentChar(1) == '-') && (GetCurrentChar(2) == '-'))
            {
                while (!Eof())
                {
                    if ((GetCurrentChar() == '-') &&
                        (GetCurrentChar(1) == '-') &&
                        (GetCurrentChar(2) == '>'))
                    {
                        break;
                    }
                    else
                    {
                        if (GetCurrentChar() != '\r')
                        {
                            m_tag += GetCurrentChar().ToString();
                        }
                        Advance();
                    }
                }

                m_tag += "--";
                Advance();
                Advance();
                Advance();
                ParseDelim = '\0';

                return;
            }

            // The tag name runs up to whitespace or '>', so a closing tag keeps its slash, e.g.
            // "/a".
            while (!Eof())
            {
                if (IsWhiteSpace(GetCurrentChar()) || (GetCurrentChar() == '>'))
                {
                    break;
                }
                else
                {
                    m_tag += GetCurrentChar().ToString();
                    Advance();
                }
            }

            EatWhiteSpace();

            while (GetCurrentChar() != '>')
            {
                ParseName = "";
                ParseValue = "";
                ParseDelim = '\0';

                ParseAttributeName();

                // Adding before the break keeps a trailing valueless attribute, such as checked in
                // <input checked>.
                if (GetCurrentChar() == '>')
                {
                    AddAttribute();

                    break;
                }

                ParseAttributeValue();

                AddAttribute();
            }
            // Steps past the closing '>' so the next Parse call starts on the text after the tag.
            Advance();
        }


        // Parses a document
        // Returns the first character that is not apart of an element.
        public char Parse()
        {
            if (GetCurrentChar() == '<')
            {
                Advance();

                // Upper-casing lets one A–Z range test accept lower-case tag names too.
                char upper = Char.ToUpper(GetCurrentChar());

                if ((upper >= 'A' && upper <= 'Z') || GetCurrentChar() == '!' || GetCurrentChar() == '/')
                {
                    ParseTag();
                    return '\0';
                }
                else
                {
                    // Not a tag, as in "a < b": the '<' is returned as text, and the character
                    // after it stays current for the next call.
                    return '<';
                }
            }
            else
            {
                return AdvanceCurrentChar();
            }
        }
    }
}
