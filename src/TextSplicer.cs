using System;
using System.Text;

public class TextSplicer
{
    public TextSplicer()
    {
    }

    /// <summary>
    /// A word too long for a line gets a line of its own.
    /// Use for SMALL text and NO lines<0
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="lines">Lines.</param>
    /// <param name="lineLength">Line length.</param>
    public static string Splice(string text, int lineLength, int lines = 0)
    {
        string tmp = String.Empty;
        string outText = String.Empty;
        string[] words = text.Split(' ');
        int wordCount = 0;
        int lineCount = 0;
        if (lines == 0)
            lineCount = -1;
        while (wordCount < words.Length & lineCount < lines)
        {
            // The comparison is strict and every word gets a leading space, so lines start with a
            // space. Example: "ab cd" with lineLength 4 gives " ab\n cd".
            if (tmp == String.Empty || (tmp + " " + words[wordCount]).Length < lineLength)
            {
                tmp = tmp + " " + words[wordCount];
                wordCount += 1;
            }
            else
            {
                outText = outText + tmp + "\n";
                tmp = String.Empty;
                if (lines != 0)
                    lineCount += 1;
            }
        }
        if (tmp != String.Empty)
            outText += tmp;
        return outText;
    }

    /// <summary>
    /// Wraps the text into lines no longer than the given length.
    /// http://stackoverflow.com/questions/5570928/word-wrap-test
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="lineLength">Line length.</param>
    public static string SpliceFixed(string text, int lineLength)
    {
        string[] words = text.Split(' ');
        StringBuilder sb = new StringBuilder();
        string line = string.Empty;
        for (int i = 0; i < words.Length; i++)
        {
            // line carries a trailing space after each word, and that space counts toward
            // lineLength.
            if (line.Length + words[i].Length > lineLength)
            {
                if (line.Length != 0) // to avoid wrapping when there is nothing on certain strings
                {
                    sb.Append(line + '\n');
                    line = string.Empty;
                }
                else
                // handles wrapping lines with only one long word, 
                // like punched off texts in dialogs
                {
                    sb.Append(words[i].Substring(0, lineLength) + "\n");
                    words[i] = words[i].Substring(lineLength);
                }
                // Retries the same word after the line is flushed or its head is cut off. Example:
                // "abcdefg" with lineLength 3 gives "abc\ndef\ng ".
                i--;
            }
            else
            {
                line = line + words[i] + ' ';
            }
        }
        sb.Append(line);
        return sb.ToString();
    }
}
