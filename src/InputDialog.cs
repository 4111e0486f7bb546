/*
 * Asks the player, through the inherited yes/no dialog, which level they were on, and reads the
 * typed number back. ShowInputDialog stores the two caller callbacks before opening the dialog.
 * The private click handlers then run whichever callback matches and clear isActive.
 */
using UnityEngine;
using System;

public class InputDialog : Dialog {
    private bool isActive = false;

    public UIInput		inputField;
    private Action		onYAction;
    private Action		onNAction;

    public InputDialog() {
    }
	
    public int GetLevel()
    {
        Debug.Log("GetLevel: input = " + inputField.text);
        long lvl;
        // Text that is empty or not a number gives 0. A value that parses as long but exceeds int
        // range keeps only its low 32 bits, so it comes back changed rather than rejected.
        if (long.TryParse(inputField.text, out lvl)) {
            return (int) lvl;
        }
        return 0;
    }

    public bool ShowInputDialog(Action onYesAction, Action onNoAction)
    {
        onYAction = onYesAction;
        onNAction = onNoAction;

        ShowYesNo("We're Sorry", "If your level has been corrupted, please tell us what level you were on so we can fix it for you, otherwise click No", "Yes", "No", DoYesClick, DoNoClick, true);
        isActive = true;
		return true;
    }

    private void DoYesClick() {

        if (onYAction != null)
        {
            onYAction();
        }
		isActive = false;
    }
   
    private void DoNoClick() {
        if (onNAction != null)
        {
            onNAction();
        }
		isActive = false;
    }

	public void CloseOnBack()
	{
		NoClicked();
	}
    // ============================================================================
    // END OF FILE
    // ============================================================================
}
