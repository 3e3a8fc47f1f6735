using UnityEngine;

/// <summary>
/// The parents' gate: each time it is shown it asks a sum or a product that a young child cannot
/// work out ("7 × 8 = ?") and offers four numbers as answer buttons. Pressing an answer sends
/// <c>message</c> with true (right) or false (wrong) to <c>target</c>; the close button sends false,
/// unless a caller points that button elsewhere. One answer per showing: the riddle takes the next
/// one only after it has been shown again (a new question). There is no other way through.
/// The parts (question text, answer buttons, close button) are children that are built here
/// when missing, so the prefab or scene object needs only this component.
/// </summary>
public class ParentsRiddle : MonoBehaviour
{
	// Object that gets the result as target.SendMessage(message, bool solved).
	public GameObject target;
	public string message;

	private const int AnswerCount = 4;
	private const string QuestionName = "question";
	private const string AnswerNamePrefix = "answer";
	// Callers look the close button up by this name.
	private const string CloseButtonName = "close.button";

	private TextMesh questionText;
	private TextMesh[] answerTexts;
	private tk2dButton[] answerButtons;
	private int rightAnswerIndex = -1;
	private bool waitingForAnswer;

	private void Awake()
	{
		this.BuildParts();
	}

	private void OnEnable()
	{
		this.BuildParts();
		this.AskNewQuestion();
	}

	// Sent by the close button unless a caller has given that button another target.
	private void Close()
	{
		if (!this.waitingForAnswer)
		{
			return;
		}
		this.waitingForAnswer = false;
		this.SendResult(false);
	}

	private void AnswerButtonPressed(tk2dButton button)
	{
		if (!this.waitingForAnswer)
		{
			return;
		}
		this.waitingForAnswer = false;
		this.SendResult(System.Array.IndexOf(this.answerButtons, button) == this.rightAnswerIndex);
	}

	private void SendResult(bool solved)
	{
		if (this.target == null || string.IsNullOrEmpty(this.message))
		{
			Debug.LogWarning("ParentsRiddle: answered, but no target or message to report to.");
			return;
		}
		this.target.SendMessage(this.message, solved);
	}

	private void AskNewQuestion()
	{
		int right;
		string question;
		if (Random.Range(0, 2) == 0)
		{
			int a = Random.Range(3, 10);
			int b = Random.Range(3, 10);
			right = a * b;
			question = string.Format("{0} × {1} = ?", a, b);
		}
		else
		{
			int a = Random.Range(12, 50);
			int b = Random.Range(12, 50);
			right = a + b;
			question = string.Format("{0} + {1} = ?", a, b);
		}

		// Three different wrong numbers close to the right one, then the right one at a random place.
		int[] answers = new int[AnswerCount];
		this.rightAnswerIndex = Random.Range(0, AnswerCount);
		for (int i = 0; i < AnswerCount; i++)
		{
			if (i == this.rightAnswerIndex)
			{
				answers[i] = right;
				continue;
			}
			int wrong;
			do
			{
				int offset = Random.Range(1, 11);
				wrong = Random.Range(0, 2) == 0 ? right - offset : right + offset;
			}
			while (wrong <= 0 || System.Array.IndexOf(answers, wrong, 0, i) >= 0 || wrong == right);
			answers[i] = wrong;
		}

		this.questionText.text = question;
		for (int i = 0; i < AnswerCount; i++)
		{
			this.answerTexts[i].text = answers[i].ToString();
		}
		this.waitingForAnswer = true;
	}

	private void BuildParts()
	{
		if (this.answerButtons != null)
		{
			return;
		}

		this.questionText = this.Part(QuestionName, new Vector3(0f, 80f, 0f), Vector3.zero).GetComponent<TextMesh>();

		this.answerTexts = new TextMesh[AnswerCount];
		this.answerButtons = new tk2dButton[AnswerCount];
		for (int i = 0; i < AnswerCount; i++)
		{
			Vector3 position = new Vector3((i - (AnswerCount - 1) * 0.5f) * 110f, -40f, 0f);
			GameObject answer = this.Part(AnswerNamePrefix + i, position, new Vector3(100f, 80f, 1f));
			this.answerTexts[i] = answer.GetComponent<TextMesh>();
			this.answerButtons[i] = answer.GetComponent<tk2dButton>();
			this.answerButtons[i].ButtonPressedEvent += this.AnswerButtonPressed;
		}

		GameObject close = this.Part(CloseButtonName, new Vector3(220f, 160f, 0f), new Vector3(60f, 60f, 1f));
		TextMesh closeText = close.GetComponent<TextMesh>();
		if (string.IsNullOrEmpty(closeText.text))
		{
			closeText.text = "X";
		}
		tk2dButton closeButton = close.GetComponent<tk2dButton>();
		if (closeButton.targetObject == null)
		{
			closeButton.targetObject = this.gameObject;
			closeButton.messageName = "Close";
		}
	}

	// The child of that name, made when missing: a text, and for a button (a size given) a
	// collider to be tapped on and a tk2d button.
	private GameObject Part(string partName, Vector3 localPosition, Vector3 buttonSize)
	{
		Transform existing = this.transform.Find(partName);
		GameObject part;
		if (existing != null)
		{
			part = existing.gameObject;
		}
		else
		{
			part = new GameObject(partName);
			part.layer = this.gameObject.layer;
			part.transform.parent = this.transform;
			part.transform.localPosition = localPosition;
			part.transform.localScale = Vector3.one;
		}

		if (part.GetComponent<TextMesh>() == null)
		{
			part.AddComponent<TextMesh>();
		}
		if (buttonSize != Vector3.zero)
		{
			if (part.GetComponent<Collider>() == null)
			{
				part.AddComponent<BoxCollider>().size = buttonSize;
			}
			if (part.GetComponent<tk2dButton>() == null)
			{
				part.AddComponent<tk2dButton>();
			}
		}
		return part;
	}
}
