/*
 * Shows a modal dialog built from the ALDialog prefab in Resources and lets callers await which
 * button was pressed. Show stores the texts, colors and icon, instantiates the panel under this
 * object and fills it through the DrawDialog steps. The button handlers write _result, and the
 * awaiting loop polls it every 200 milliseconds. Each instance serves a single dialog, since
 * closing destroys the component.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class ALDialog : MonoBehaviour
{
	private string _Title = "عنوان";
	private string _Message = "متن";
	private string _Icon = "info";
	private DialogAction _PrimaryAction = DialogAction.Exit;
	private DialogAction _SecondaryAction;

	private GameObject _panel;
	/// <summary>
	/// Stays null until a button is clicked; its value ends the wait in Show.
	/// </summary>
	private DialogResult? _result;

	public async Task<DialogResult> Show(string Message, string Title, DialogAction PrimaryAction,
		string Icon = "error", DialogAction SecondaryAction = null)
	{
		_Message = Message;
		_Title = Title ;
		_PrimaryAction = PrimaryAction;
		_SecondaryAction = SecondaryAction;
		_Icon = Icon;
		_panel = Instantiate(Resources.Load("ALDialog/ALDialog")) as GameObject;
		_panel.transform.SetParent(gameObject.transform, false);
		DrawDialog();

		while (!_result.HasValue)
		{
			await Task.Delay(200);
		}

		return _result.Value;
	}

	private void DrawDialog()
	{
		DrawDialog_Title();
		DrawDialog_Icon();
		DrawDialog_Text();
		DrawDialog_Actions();
	}

	private void DrawDialog_Title()
	{
		_panel.transform.Find("TextBackground").transform.Find("Title").GetComponent<RTLTMPro.RTLTextMeshPro>().text = _Title;
	}

	private void DrawDialog_Text()
	{
		_panel.transform.Find("TextBackground").transform.Find("Text").GetComponent<RTLTMPro.RTLTextMeshPro>().text = _Message;
	}

	private void DrawDialog_Icon()
	{
		// The icon name picks a sprite from the ALDialog Resources folder, so the default "error"
		// loads the sprite named error there.
		_panel.transform.Find("TextBackground").transform.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("ALDialog/" + _Icon);
	}

	private void DrawDialog_Actions()
	{
		_panel.transform.Find("PrimaryButton").GetComponent<Image>().color = _PrimaryAction.Color.Background;
		var primaryActionLabel = _panel.transform.Find("PrimaryButton").transform.Find("Text").GetComponent<RTLTMPro.RTLTextMeshPro>();
		primaryActionLabel.text = _PrimaryAction.Title;
		primaryActionLabel.color = _PrimaryAction.Color.Foreground;
		var primaryActionButton = _panel.transform.Find("PrimaryButton").GetComponent<Button>();
		primaryActionButton.onClick.AddListener(primaryButtonClicked);
		// With two actions, the primary button is narrowed to 330 wide and moved to x 180. It is
		// then cloned, and the clone is placed at x -180 for the secondary action so the two
		// buttons sit side by side.
		if (_SecondaryAction != null)
		{
			var primaryActionRect = primaryActionButton.GetComponent<RectTransform>();
			primaryActionRect.sizeDelta = new Vector2(330f, primaryActionRect.sizeDelta.y);
			primaryActionRect.localPosition = new Vector3(180f, primaryActionRect.localPosition.y, 0f);
			var secondaryActionObject = Instantiate(_panel.transform.Find("PrimaryButton"));
			secondaryActionObject.name = "SecondaryAction";
			secondaryActionObject.SetParent(_panel.transform, false);
			var secondaryActionRect = secondaryActionObject.GetComponent<RectTransform>();
			secondaryActionRect.localPosition = new Vector3(-180f, secondaryActionRect.localPosition.y, 0f);
			secondaryActionRect.sizeDelta = new Vector2(330f, secondaryActionRect.sizeDelta.y);
			secondaryActionObject.GetComponent<Image>().color = _SecondaryAction.Color.Background;
			var secondaryActionLabel = secondaryActionObject.transform.Find("Text").GetComponent<RTLTMPro.RTLTextMeshPro>();
			secondaryActionLabel.text = _SecondaryAction.Title;
			secondaryActionLabel.color = _SecondaryAction.Color.Foreground;
			secondaryActionObject.GetComponent<Button>().onClick.AddListener(secondaryButtonClicked);
		}
	}

	private void primaryButtonClicked()
	{
		// Unity defers Destroy to the end of the frame, so _result is still set after Close.
		Close();
		_result = DialogResult.Primary_Action;
	}

	private void secondaryButtonClicked()
	{
		Close();
		_result = DialogResult.Seconday_Action;
	}

	public void Close()
	{
		// Removes this component along with the panel, so the component cannot show another
		// dialog.
		Destroy(GetComponent<ALDialog>());
		Destroy(_panel);
	}
}
