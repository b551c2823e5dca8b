/*
 * Sets a TextMesh's text after wrapping it by width. Ideographs in U+4E00–U+9FA5 and the listed
 * full-width punctuation count as two units; all other characters count as one.
 */
using System.Text;
using UnityEngine;
using System.Text.RegularExpressions;
[RequireComponent(typeof(TextMesh))]
[ExecuteInEditMode]
public class UnityTextMesh : MonoBehaviour
{
    public TextMesh textMesh = null;
    public string Text;
    public bool Refresh = false;
    public int LineWidth = 10;

    public void SetText(string msg)
    {
        if (textMesh)
        {
            textMesh.text = string.Empty;
            textMesh.text = TextHelper.WarpWord(msg, LineWidth);
        }
    }
}

class TextHelper
{
    public static string WarpWord(string originalWord, int lineWidth)
    {
        StringBuilder sb = new StringBuilder();
        Regex _regex = new Regex("[，。；？~！：‘“”’【】（）]");
        int length = 0;
        char[] charValue = originalWord.ToCharArray();
        for (int i = 0; i < charValue.Length; i++)
        {
            if (charValue[i] >= 0x4e00 && charValue[i] <= 0x9FA5)//是汉字
            {
                length = length + 2;
                // When a character would pass lineWidth, a newline is written, the count resets
                // and i-- retries the same character on the new line. With lineWidth 10, five
                // ideographs fill 10 units and the sixth starts line two at 2.
                if (length > lineWidth)
                {
                    i--;
                    sb.Append("\n");
                    length = 0;
                }
                else
                    sb.Append(charValue[i]);

            }
            else if (_regex.IsMatch(charValue[i].ToString()))//中文标点
            {
                length = length + 2;
                if (length > lineWidth)
                {
                    i--;
                    sb.Append("\n");
                    length = 0;
                }
                else
                    sb.Append(charValue[i]);

            }
            else//是其他字符
            {
                // This branch includes any newline already in the input, which counts as one unit
                // and does not reset length.
                length = length + 1;
                if (length > lineWidth)
                {
                    i--;
                    sb.Append("\n");
                    length = 0;
                }
                else
                    sb.Append(charValue[i]);
            }
        }
        return sb.ToString();
    }
}
