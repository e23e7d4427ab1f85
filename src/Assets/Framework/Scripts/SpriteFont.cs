using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains Sprite Font data - basically what gets turned into a mesh to render text
/// </summary>
public class SpriteFont : ScriptableObject
{
    [Serializable]
    public class SpriteChar
    {
        public int     m_index;
        public float   m_width;
        public Rect    m_uv;
        public Rect    m_vert;
        public bool    m_transposed;
    }

    public SpriteChar[] m_chars = null;
    public float        m_lineSpacing = 0.0f;
    public Vector2      m_offset = Vector2.zero;

    [SerializeField]
    protected Texture   m_texture = null;
    protected Dictionary<int, SpriteChar> m_charMap = null;

    public Texture Texture
    {
        get
        {
            return m_texture;
        }
    }

    protected Dictionary<int, SpriteChar> CharMap
    {
        get
        {
            if (m_charMap == null)
            {
                m_charMap = new Dictionary<int, SpriteChar>();
                foreach (SpriteChar schar in m_chars)
                {
                    m_charMap[schar.m_index] = schar;
                }
            }
            return m_charMap;
        }
    }

    #region Helpers

    /// <summary>
    /// Helper for getting the horizontal offset given a specific anchor, alignment, and line data.
    /// </summary>
    public static float GetHorizontalOffset(TextAlignment alignment, TextAnchor anchor, float currentLineWidth, float maxLineWidth, bool forceInteger)
    {
        float startOffset;

        if (alignment == TextAlignment.Left)
        {
            // -------- Left Justified ----------------------
            //
            //            ____________
            //   line 3  |_line_three_|
            //            ________
            //   line 2  |_line_|
            //            __________
            //   line 1  |_line_one_|
            //
            //   For left justified, the horizontal offset is constant for all lines.
            //
            // ----------------------------------------------
            if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.LowerLeft)
            {
                // -------- Left Aligned
                startOffset = 0.0f;
            }
            else if (anchor == TextAnchor.UpperCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.LowerCenter)
            {
                // -------- Center Aligned
                startOffset = -(maxLineWidth / 2.0f);
            }
            else
            {
                // -------- Right Aligned
                startOffset = -maxLineWidth;
            }
        }
        else if (alignment == TextAlignment.Center)
        {
            // -------- Centered ----------------------------
            //
            //       ____________            <- upper lines are moved 
            //      |_line_three_|              forward due to centering
            //         ________
            //        |_line_|
            //      __________
            //     |_line_one_|
            //
            //
            //   For centered, the horizontal offset changes for all lines.
            //
            // ----------------------------------------------
            if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.LowerLeft)
            {
                // -------- Left Aligned
                startOffset = (maxLineWidth - currentLineWidth) / 2.0f;
            }
            else if (anchor == TextAnchor.UpperCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.LowerCenter)
            {
                // -------- Center Aligned
                startOffset = -currentLineWidth / 2.0f;
            }
            else
            {
                // -------- Right Aligned
                startOffset = (-currentLineWidth - maxLineWidth) / 2.0f;
            }
        }
        else    // Right Aligned Text
        {
            // -------- Right Justified ---------------------
            //
            //
            //         ____________
            //        |_line_three_|
            //           ________
            //          |_line_|
            //       __________
            //      |_line_one_|   
            //
            //   For right justified, the horizontal offset changes for all lines.
            //
            // ----------------------------------------------
            if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.LowerLeft)
            {
                // -------- Left Aligned
                startOffset = maxLineWidth - currentLineWidth;
            }
            else if (anchor == TextAnchor.UpperCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.LowerCenter)
            {
                // -------- Center Aligned
                startOffset = maxLineWidth / 2.0f - currentLineWidth;
            }
            else
            {
                // -------- Right Aligned
                startOffset = -currentLineWidth;
            }
        }
        if (forceInteger)
        {
            // snap to whole units
            startOffset = (int)startOffset;
        }

        return startOffset;
    }

    /// <summary>
    /// Helper for getting the vertical offset given a specific anchor, line number, and line spacing
    /// </summary>
    public static float GetVerticalOffset(TextAnchor anchor, int lineNumber, int lineTotal, float lineSpacing, bool forceInteger)
    {
        float vertStart;

        if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.UpperCenter || anchor == TextAnchor.UpperRight)
        {
            // -------- Upper Anchor ------------------------
            //
            //
            //      ____________                <- line1
            //
            //
            //      ____________                <- line2
            //
            //
            //      ____________                <- line3
            //
            // ----------------------------------------------
            vertStart = (lineNumber) * -lineSpacing;
        }
        else if (anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.MiddleRight)
        {
            // -------- Middle Anchor -----------------------
            //
            //
            //      ____________                <- line1
            //
            //
            //      ____________                <- line2
            //
            //
            //      ____________                <- line3
            //
            //
            //      ____________                <- bottom of text box
            //
            // ----------------------------------------------
            vertStart = (lineNumber) * -lineSpacing + (lineTotal) * lineSpacing / 2.0f;
        }
        else
        {
            // -------- Lower Anchor -----------------------
            //
            //
            //      ____________                <- line1
            //
            //
            //      ____________                <- line2
            //
            //
            //      ____________                <- line3
            //
            // ----------------------------------------------
            vertStart = (lineNumber) * -lineSpacing + (lineTotal) * lineSpacing;
        }
        if (forceInteger)
        {
            // snap to whole units
            vertStart = (int)vertStart;
        }

        return vertStart;
    }
    #endregion

    /// <summary>
    /// Build a text mesh using the default font layout as set in the shared data
    /// </summary>
    public Mesh BuildMesh(string text)
    {   
        return BuildMesh(text, TextAlignment.Left, TextAnchor.MiddleCenter, 1.0f, false, 0.0f);
    }

    /// <summary>
    /// Build a text mesh with the given layout. Lines are wrapped at wrapWidth when it is positive.
    /// </summary>
    public Mesh BuildMesh(string text, TextAlignment alignment, TextAnchor anchor, float linespaceMultiplier, bool forceIntegerOffset, float wrapWidth)
    {
        if (text == null)
        {
            text = string.Empty;
        }

        var mesh = new Mesh();
        var vertices = new Vector3[text.Length * 4];
        var uvs = new Vector2[vertices.Length];
        var triangles = new int[text.Length * 6];

        // lay out the lines
        var wrapper = new WordWrapper(this, text, wrapWidth);
        List<float> lineWidths = wrapper.lineWidths;
        List<List<char>> lines = wrapper.lines;
        float longestLineWidth = wrapper.longestLineWidth;

        int charIndex = 0;
        for (int line = 0; line < lines.Count; line++)
        {
            float x = GetHorizontalOffset(alignment, anchor, lineWidths[line], longestLineWidth, forceIntegerOffset);
            float y = GetVerticalOffset(anchor, line, lineWidths.Count, m_lineSpacing * linespaceMultiplier, forceIntegerOffset);

            for (int i = 0; i < lines[line].Count; i++)
            {
                if (!CharMap.ContainsKey(lines[line][i]))
                {
                    charIndex++;
                }
                else
                {
                    SpriteChar schar = CharMap[lines[line][i]];
                    int vertIndex = charIndex * 4;
                    int triIndex = charIndex * 6;

                    // quad corners
                    vertices[vertIndex]     = new Vector3(schar.m_vert.x + x + m_offset.x,    schar.m_vert.y + y + m_offset.y,    0.0f);
                    vertices[vertIndex + 1] = new Vector3(schar.m_vert.xMax + x + m_offset.x, schar.m_vert.y + y + m_offset.y,    0.0f);
                    vertices[vertIndex + 2] = new Vector3(schar.m_vert.x + x + m_offset.x,    schar.m_vert.yMax + y + m_offset.y, 0.0f);
                    vertices[vertIndex + 3] = new Vector3(schar.m_vert.xMax + x + m_offset.x, schar.m_vert.yMax + y + m_offset.y, 0.0f);

                    uvs[vertIndex]     = new Vector2(schar.m_uv.x,    schar.m_uv.yMax);
                    uvs[vertIndex + 1] = new Vector2(schar.m_uv.xMax, schar.m_uv.yMax);
                    uvs[vertIndex + 2] = new Vector2(schar.m_uv.x,    schar.m_uv.y);
                    uvs[vertIndex + 3] = new Vector2(schar.m_uv.xMax, schar.m_uv.y);

                    if (schar.m_transposed)
                    {
                        Vector2 swap = uvs[vertIndex];
                        uvs[vertIndex] = uvs[vertIndex + 3];
                        uvs[vertIndex + 3] = swap;
                    }

                    triangles[triIndex]     = vertIndex;
                    triangles[triIndex + 1] = vertIndex + 1;
                    triangles[triIndex + 2] = vertIndex + 2;
                    triangles[triIndex + 3] = vertIndex + 1;
                    triangles[triIndex + 4] = vertIndex + 3;
                    triangles[triIndex + 5] = vertIndex + 2;

                    x += schar.m_width;
                    charIndex++;
                }
            }
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.name = "Generated Text Mesh";

        return mesh;
    }

    /// <summary>
    /// Returns the data for the given character, or null if the font doesn't contain it.
    /// </summary>
    public SpriteChar GetCharData(int c)
    {
        if (CharMap.ContainsKey(c))
        {
            return CharMap[c];
        }
        return null;
    }

    /// <summary>
    /// WordWrapper - contains word wrapping helper and data.
    /// </summary>
    public class WordWrapper
    {
        // We need to know what should break into a new line and we need to know
        // what to do with what are defined as breakable characters, and characters
        // that are on this list will be treated as nonbreaking with the break value
        // of the preceding character.
        //
        // character[n][0] Forbid beginning    禁头 Characters forbid in the first place of a line
        // character[n][1] Forbid ending       禁尾 Characters forbid in the end place of a line
        // character[n][2] Ambiguous           易断 Characters like quotation mark could belong to either beginning or ending of a word
        // character[n][3] One-by-one          独立 Characters would break with a new line no matter they belong to first or end.

        /// <summary>
        /// This character always "wins" over the preceding character regarding how to break.
        /// </summary>
        public const int NonBreak = 0x0;

        /// <summary>
        /// This character always allows breaking before it, or takes priority over the 
        /// preceding character if they both allow breaking.
        /// </summary>
        public const int Break = 0x1;

        /// <summary>
        /// This character is always invisbile and always results in a break.
        /// </summary>
        public const int BreakAndDrop = 0x2;

        public List<float> lineWidths = new List<float>();          // storage for the width of each line, in raw pixels
        public List<List<char>> lines = new List<List<char>>();
        public float longestLineWidth = 0f;

        // members only used for the while processing current line
        private float runningLineWidth;
        private int recentBreakIndex;
        private int recentBreakType;

        private List<char> currentLine;                             // contains the characters of the line currently being processed
        private SpriteFont font;

        public WordWrapper(SpriteFont font, string text, float wrapWidth)
        {
            this.font = font;

            StartLine();
            for (int i = 0; i < text.Length; i++)
            {
                // check for valid character data
                if (text[i] == '\n')
                {
                    EndLine();
                    StartLine();
                }
                else if (!font.CharMap.ContainsKey(text[i]))
                {
                    Debug.LogError("Font " + font.name + " does not support the character '" + text[i] + "' (StrPos " + i + " Code " + ((int)text[i]) + ")");
                }
                else
                {
                    // if the first character in a line isn't breakable then the previous rules kick in 
                    int breakable = IsBreakableUnicode((currentLine.Count > 0) ? text[i - 1] : (char)0, text[i]);

                    // See if we need to wordwrap and can wordwrap
                    if (currentLine.Count > 0 && wrapWidth > 0.0f && runningLineWidth + font.CharMap[text[i]].m_width > wrapWidth)
                    {
                        if (breakable == BreakAndDrop)
                        {
                            // force a break and ignore this character, it is considered invisible
                            EndLine();
                            StartLine();
                        }
                        else if (breakable == Break)
                        {
                            // drop the current character on the next line
                            EndLine();
                            StartLine();
                            AddChar(text[i], breakable);
                        }
                        else if (recentBreakIndex > 0)
                        {
                            // split the content 
                            var newLine = new List<char>();
                            float newLineWidth = 0.0f;

                            // transfer data for the new line we're starting
                            if (recentBreakType == BreakAndDrop)
                            {
                                // the break character disappears (removing a space that would otherwise be at the end of the line so it fits)
                                recentBreakIndex++;
                            }
                            newLine.AddRange(currentLine.GetRange(recentBreakIndex, currentLine.Count - recentBreakIndex));
                            for (int j = recentBreakIndex; j < currentLine.Count; j++)
                            {
                                var charWidth = font.CharMap[currentLine[j]].m_width;

                                runningLineWidth -= charWidth;
                                newLineWidth += charWidth;
                            }

                            if (recentBreakType == BreakAndDrop)
                            {
                                // if the break character was the break character, we need to 
                                // remove it now that it has moved to the next line
                                runningLineWidth -= font.CharMap[currentLine[recentBreakIndex - 1]].m_width;
                            }

                            // break the line, removing the text we're not keeping
                            if (recentBreakType == BreakAndDrop)
                            {
                                currentLine.RemoveRange(recentBreakIndex - 1, currentLine.Count - (recentBreakIndex - 1));
                            }
                            else
                            {
                                currentLine.RemoveRange(recentBreakIndex, currentLine.Count - recentBreakIndex);
                            }
                            EndLine();

                            // finish the transfer
                            currentLine = newLine;
                            runningLineWidth = newLineWidth;
                            lines.Add(newLine);

                            AddChar(text[i], breakable);
                        }
                        else
                        {
                            AddChar(text[i], breakable);
                        }
                    }
                    else
                    {
                        AddChar(text[i], breakable);
                    }
                }
            }

            EndLine();
        }

        public static int IsBreakableUnicode(char prev, char current)
        {
            if (!LocalText.UseAsiaticWordWrap)
            {
                if (Char.IsWhiteSpace(current))
                {
                    return BreakAndDrop;
                }
                return NonBreak;
            }

            if (Char.IsWhiteSpace(current))
            {
                return BreakAndDrop;
            }

            switch ((int)current)
            {
                # region current character defines it
                // see character[n][0]   Forbid beginning 禁头
                // Characters forbid in the first place of a line
                case 0x3001: // 、 u3001 IDEOGRAPHIC COMMA - ideographic comma (discouraged beginning)
                case 0x3002: // 。 u3002 IDEOGRAPHIC FULL STOP
                case 0x3003: // 〃 u3003 DITTO MARK - ditto mark; typically used in vertical text only
                case 0x3006: // 〆 u3006 IDEOGRAPHIC CLOSING MARK - ideographic closing mark
                case 0x3008: // 〈 u3008 LEFT ANGLE BRACKET - opening bracket for mathematical notation
                case 0x3009: // 〉 u3009 RIGHT ANGLE BRACKET - closing bracket for mathematical notation
                case 0x300a: // 《 u300a LEFT DOUBLE ANGLE BRACKET
                case 0x300b: // 》 u300b RIGHT DOUBLE ANGLE BRACKET
                case 0x300c: // 「 u300c LEFT CORNER BRACKET
                case 0x300d: // 」 u300d RIGHT CORNER BRACKET
                case 0x300e: // 『 u300e LEFT WHITE CORNER BRACKET
                case 0x300f: // 』 u300f RIGHT WHITE CORNER BRACKET
                case 0x3011: // 】 u3011 RIGHT BLACK LENTICULAR BRACKET
                case 0x3015: // 〕 u3015 RIGHT TORTOISE SHELL BRACKET - a right angle bracket traditionally used with CJK subject headings
                case 0x3017: // 〗 u3017 RIGHT WHITE LENTICULAR BRACKET - a right angle bracket traditionally used with CJK subject headings
                case 0x3019: // 〙 u3019 RIGHT WHITE TORTOISE SHELL BRACKET - a right angle bracket traditionally used with CJK subject headings
                case 0x301c: // 〜 u301c WAVE DASH - dash mark similar to a wide swung hyphen
                case 0x301e: // 〞 u301e DOUBLE PRIME QUOTATION MARK
                case 0x301f: // 〟 u301f LOW DOUBLE PRIME QUOTATION MARK
                case 0x2010: // ‐ u2010 HYPHEN - only in Roman items with Unicode directional codes
                case 0x2013: // – u2013 EN DASH
                case 0x2015: // ― u2015 HORIZONTAL BAR
                case 0x2016: // ‖ u2016 DOUBLE VERTICAL LINE
                case 0x2019: // ’ u2019 RIGHT SINGLE QUOTATION MARK
                case 0x201d: // ” u201d RIGHT DOUBLE QUOTATION MARK
                case 0x201e: // „ u201e DOUBLE LOW-9 QUOTATION MARK
                case 0x201f: // ‟ u201f DOUBLE HIGH-REVERSED-9 QUOTATION MARK
                case 0x2020: // † u2020 DAGGER
                case 0x2021: // ‡ u2021 DOUBLE DAGGER
                case 0xff01: // ！ uff01 FULLWIDTH EXCLAMATION MARK
                case 0xff02: // ＂ uff02 FULLWIDTH QUOTATION MARK
                case 0xff05: // ％ uff05 FULLWIDTH PERCENT SIGN
                case 0xff07: // ＇ uff07 FULLWIDTH APOSTROPHE
                case 0xff09: // ） uff09 FULLWIDTH RIGHT PARENTHESIS -(variantof 0029)
                case 0xff0c: // ， uff0c FULLWIDTH COMMA -(variantof 002C)
                case 0xff0e: // ． uff0e FULLWIDTH FULL STOP -(variantof 002E)
                case 32: // space u0020 Space normal space periods et al
                case '!':
                case '%':
                case ')':
                case ',':
                case '.':
                case ':':
                case ';':
                case '>':
                case '?': // ? u003F QUESTION MARK
                case 0xff1a: // ： uff1a FULLWIDTH COLON -(variantof 003A)
                case 0xff1b: // ； uff1b FULLWIDTH SEMICOLON -(variantof 003B)
                case 0xff1f: // ？ uff1f FULLWIDTH QUESTION MARK
                case 0xfe58: // ﹘ ufe58 SMALL EM DASH -
                case 0xfe5a: // ﹚ ufe5a SMALL RIGHT PARENTHESIS -
                case 0xfe5c: // ﹜ ufe5c SMALL RIGHT CURLY BRACKET -
                case 0xff5c: // ｜ uff5c FULLWIDTH VERTICAL LINE -
                case 0xff5d: // ｝ uff5d FULLWIDTH RIGHT CURLY BRACKET -
                case 0xff5e: // ～ uff5e FULLWIDTH TILDE -
                case 0xff60: // ｠ uff60 FULLWIDTH RIGHT WHITE PARENTHESIS -
                case 0xff3d: // ］ uff3d FULLWIDTH RIGHT SQUARE BRACKET -
                case 0xff40: // ｀ uff40 FULLWIDTH GRAVE ACCENT -
                case 0x02c7: // ˇ u02c7 CARON
                case 0x02c9: // ˉ u02c9 MODIFIER LETTER MACRON
                case 0x203a: // › u203a SINGLE RIGHT-POINTING ANGLE QUOTATION MARK
                case 0x203c: // ‼ u203c DOUBLE EXCLAMATION MARK
                case 0x2047: // ⁇ u2047 DOUBLE QUESTION MARK
                case 0x2048: // ⁈ u2048 QUESTION EXCLAMATION MARK
                case 0x2049: // ⁉ u2049 EXCLAMATION QUESTION MARK
                case 0xfe3d: // ︽ ufe3d PRESENTATION FORM FOR VERTICAL RIGHT DOUBLE ANGLE BRACKET
                case 0xfe3f: // ︿ ufe3f PRESENTATION FORM FOR VERTICAL RIGHT ANGLE BRACKET
                case ']':
                case '}':
                case 162: // ¢ u00A2 CENT SIGN
                case 168: // ¨ u00A8 DIAERESIS
                case 176: // ° u00B0 DEGREE SIGN
                case 183: // · u00B7 MIDDLE DOT
                case 187: // » u00BB RIGHT-POINTING DOUBLE ANGLE QUOTATION MARK
                case 0x2103: // ℃ u2103 DEGREE CELSIUS
                case 0x2236: // ∶ u2236 RATIO
                case 0x30A0: // ゠ u30a0 KATAKANA-HIRAGANA DOUBLE HYPHEN
                case 0x30FB: // ・ u30fb KATAKANA MIDDLE DOT
                case 0xFE35: // ︵ ufe35 PRESENTATION FORM FOR VERTICAL LEFT PARENTHESIS
                case 0xFE39: // ︹ ufe39 PRESENTATION FORM FOR VERTICAL LEFT TORTOISE SHELL BRACKET
                case 0xFE43: // ﹃ ufe43 PRESENTATION FORM FOR VERTICAL LEFT WHITE CORNER BRACKET
                    return NonBreak;
                default:
                    // the current character is not defined, so check the previous
                    break;
                #endregion
                
            }
            
            // see character[n][1]   Forbid ending 禁尾
            // Characters forbid in the end place of a line
            switch ((int)prev)
            {
                case 0x3005: // 々 u3005 IDEOGRAPHIC ITERATION MARK
                case 0x3007: // 〇 u3007 IDEOGRAPHIC NUMBER ZERO - ideographic number zero, U+96F6 preferred
                case 0x3008: // 〈 u3008 LEFT ANGLE BRACKET - opening bracket for mathematical notation    [also O]
                case 0x3009: // 〉 u3009 RIGHT ANGLE BRACKET - closing bracket for mathematical notation   [also C]
                case 0x300a: // 《 u300a LEFT DOUBLE ANGLE BRACKET    [also O]
                case 0x300b: // 》 u300b RIGHT DOUBLE ANGLE BRACKET
                case 0x300c: // 「 u300c LEFT CORNER BRACKET  [also O]
                case 0x300d: // 」 u300d RIGHT CORNER BRACKET
                case 0x300e: // 『 u300e LEFT WHITE CORNER BRACKET    [also O]
                case 0x3010: // 【 u3010 LEFT BLACK LENTICULAR BRACKET - typically used to indicate mandarin pronunciations (reading) in Chinese dictionaries    [also O]
                case 0x3014: // 〔 u3014 LEFT TORTOISE SHELL BRACKET - a left angle bracket traditionally used with CJK subject headings  [also O]
                case 0x3018: // 〘 u3018 LEFT WHITE TORTOISE SHELL BRACKET - a left angle bracket traditionally used with CJK subject headings  [also O]
                case 0x3016: // 〖 u3016 LEFT WHITE LENTICULAR BRACKET - a left angle bracket traditionally used with CJK subject headings [also O]
                case 0x301d: // 〝 u301d REVERSED DOUBLE PRIME QUOTATION MARK  [also O]
                case 0xff5b: // ｛ uff5b FULLWIDTH LEFT CURLY BRACKET
                case 0xff5f: // ｟ uff5f FULLWIDTH LEFT WHITE PARENTHESIS
                case 0xff60: // ｠ uff60 FULLWIDTH RIGHT WHITE PARENTHESIS
                case 0xffe1: // ￡ uffe1 FULLWIDTH POUND SIGN
                case 0xffe5: // ￥ uffe5 FULLWIDTH YEN SIGN
                case 0xffe6: // ￦ uffe6 FULLWIDTH WON SIGN
                case 32: // space u0020 Space normal space periods et al
                case 35: // ' #' u0023 NUMBER SIGN
                case 36: // ' $' u0024 DOLLAR SIGN
                case 40: // ' (' u0028 LEFT PARENTHESIS - opening bracket for round parentheses, but just used in j / c and to some degree k
                case 42: // ' *' u002A ASTERISK
                case 44: // ' ,' u002C COMMA
                case 0xfe57: // ﹗ ufe57 SMALL EXCLAMATION MARK -
                case 0xfe59: // ﹙ ufe59 SMALL LEFT PARENTHESIS -
                case 0xfe5b: // ﹛ ufe5b SMALL LEFT CURLY BRACKET -
                case 163: // £ u00A3 POUND SIGN
                case 165: // ¥ u00A5 YEN SIGN
                case 91: // ' [' u005B LEFT SQUARE BRACKET
                case 92: // ' \' u005C BACK SLASH
                case 123: // ' {' u007B LEFT CURLY BRACKET
                case 171: // « u00AB LEFT-POINTING DOUBLE ANGLE QUOTATION MARK
                case 183: // · u00B7 MIDDLE DOT
                case 0x2018: // ‘ u2018 LEFT SINGLE QUOTATION MARK
                case 0x201c: // “ u201c LEFT DOUBLE QUOTATION MARK
                case 0xff04: // ＄ uff04 FULLWIDTH DOLLAR SIGN -(variantof 0024)
                case 0xff08: // （ uff08 FULLWIDTH LEFT PARENTHESIS -(variantof 0028)
                case 0xff0e: // ． uff0e FULLWIDTH FULL STOP -(variantof 002E)
                case 0xff3b: // ［ uff3b FULLWIDTH LEFT SQUARE BRACKET -
                    return NonBreak;
                default:
                    // previous and current character are not defined
                    break;
            }
            
            if (current <= 255 && prev <= 255)
            {
                return NonBreak; // two Latin-1 characters don't break unless split by space
            }

            return Break;
        }

        private void AddChar(char c, int breakable)
        {
            runningLineWidth += font.CharMap[c].m_width;
            currentLine.Add(c);

            if (breakable == Break || breakable == BreakAndDrop)
            {
                recentBreakIndex = currentLine.Count - 1;
                recentBreakType = breakable;
            }
        }

        private void StartLine()
        {
            currentLine = new List<char>();
            lines.Add(currentLine);
        }

        private void EndLine()
        {
            lineWidths.Add(runningLineWidth);
            longestLineWidth = Mathf.Max(runningLineWidth, longestLineWidth);

            runningLineWidth = 0.0f;
            recentBreakIndex = 0;
            recentBreakType = WordWrapper.NonBreak;
        }
    }
}
