using UnityEngine;

[ExecuteInEditMode]
public class WrapTextMesh : MonoBehaviour {

	TextMesh textMesh;						//The TextMesh component attached.
	string text;							//The original text attached to the object. 
	public int lineWidth = 50;				//The Maximum width of characters allowed to be in a line.
	int previousLineWidth = 50;				//Tracks changes to lineWidth.

	void Awake() {
		textMesh = GetComponent<TextMesh>();
		// Kept unwrapped so every rewrap starts from the original text, not from earlier output.
		text = textMesh.text;	
	}
	void Start() {
		textMesh.text = ResolveTextSize(text, lineWidth);	
	}

	void Update() {
		if(lineWidth != previousLineWidth) {
			previousLineWidth = lineWidth;
			textMesh.text = ResolveTextSize(text, lineWidth);
		}
	}

	private string ResolveTextSize(string input, int lineLength) {
		
		string[] lines = input.Split(new char[]{'\n'});
		string sanitizedText = string.Empty;

		foreach(string line in lines) {
			string[] sections = line.Split(new char[] {' '});
			string currentString = string.Empty;

			foreach(string section in sections) {

				string tempString = currentString + ' ' + section;

				// A single word longer than lineLength still gets its own line, unsplit. Example:
				// width 10, "aaaa bbbb cccc" gives " aaaa bbbb\n cccc\n".
				if(tempString.Length > lineLength) {
					sanitizedText = sanitizedText + currentString + "\n ";
					currentString = section;
				}

				else {
					currentString = tempString;
				}
			}
			sanitizedText = sanitizedText + currentString + '\n';
		}

		return sanitizedText;
	}
}
