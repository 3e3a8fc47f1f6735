/*
 * Word-wraps a TextMesh so each line stays under a given width. Width is measured by briefly
 * rendering one character at a time and reading the renderer's bounds. Those widths are cached per
 * character. OnEnable wraps to lineWidth. FitToWidth splits the text on existing newlines, wraps
 * each piece with WrapLine and joins them back together.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TextMeshWrapper : MonoBehaviour {
    TextMesh textMesh;
	
	public float width = 1000.0f;
	public float lineWidth = 100.0f;

	/// <summary>
	/// Caches the rendered width of each character, filled the first time that character is
	/// measured.
	/// </summary>
	Dictionary<char, float> dict = new Dictionary<char, float>();

	void Awake() 
    {
		textMesh = GetComponent<TextMesh>();
	}
	
	void OnEnable() 
    {
		FitToWidth(lineWidth);
	}
	
	void Update () 
    {
	}
	
	public void FitToWidth(float wantedWidth) 
    {
        Debug.Log("lol");
		// Wrapping runs only when width is greater than wantedWidth. With the defaults (1000 and
		// 100), it runs.
		if(width<=wantedWidth)
			return;
		
		string clone = textMesh.text;
		textMesh.text = string.Empty;
		
		string[] lines = clone.Split('\n');
		
		foreach(string line in lines) 
        {
			textMesh.text += WrapLine(line, wantedWidth);
			// Every line gets a trailing newline; the one after the last line is removed below.
			textMesh.text += "\n";
		}
		// An empty text splits into one empty line, becomes "\n", and ends up empty again here.
		textMesh.text = textMesh.text.Substring(0, textMesh.text.Length - 1);
	}

    string WrapLine(string s, float w)
    {
        Debug.Log("w");
        // A zero width or an empty line is returned unchanged.
        if (w == 0 || s.Length <= 0)
            return s;

        char[] chars = s.ToCharArray();
        float charWidth = 0.0f;
        float wordWidth = 0.0f;
        float lineWidth = 0.0f;
        string thisWord = string.Empty;
        string resultingString = string.Empty;
        // Saves the partly built text, because measuring overwrites textMesh.text. It is put back
        // before returning.
        string textMeshText = textMesh.text;
        for (int i = 0; i < chars.Length; i++)
        {
            var thisChar = chars[i];
            if (dict.ContainsKey(thisChar))
            {
                charWidth = dict[thisChar];
            }
            else
            {
                textMesh.text = string.Empty + thisChar;
                charWidth = GetComponent<Renderer>().bounds.size.x;
                dict.Add(thisChar, charWidth);
            }


            // A word ends at a space or at the last character. Since the space is added to the
            // next word at the end of the loop, every later word starts with its space. If a word
            // does not fit, that space becomes the line break. For example, with w = 10 and each
            // character 1 wide, "aaaa bbbbbb" becomes "aaaa\nbbbbbb", because 4 + 7 is not below
            // 10.
            if (thisChar == ' ' || i == chars.Length - 1)
            {
                if (thisChar != ' ')
                {
                    thisWord += thisChar.ToString();
                    wordWidth += charWidth;
                }
                if (lineWidth + wordWidth < w)
                {
                    lineWidth += wordWidth;
                    resultingString += thisWord;
                }
                else
                {
                    // The new line starts with the word's width, which includes the width of its
                    // leading space.
                    lineWidth = wordWidth;
                    resultingString += thisWord.Replace(" ", "\n");
                }
                thisWord = string.Empty;
                wordWidth = 0.0f;
            }

            thisWord += thisChar.ToString();
            wordWidth += charWidth;
        }
        textMesh.text = textMeshText;

        return resultingString;
    }


}
