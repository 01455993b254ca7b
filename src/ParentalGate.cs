/*
 * Asks for a random digit code spelled out in words and checks the digits the player taps. Show
 * picks numberRequiredCount digits and builds the prompt. EnterNumber collects taps until enough
 * are in, then either closes with success or opens an alert that offers a retry or a cancel. The
 * outcome reaches the caller through dismissDelegate when the close finishes.
 */
using UnityEngine;

public class ParentalGate : PopUpMenu
{
    private Alert alert;
    /// <summary>
    /// Read once in Awake to size the arrays; changing it later does not resize them.
    /// </summary>
    public int numberRequiredCount = 3;
    /// <summary>
    /// Index i holds the word for digit i, so a picked index also serves as the digit to enter.
    /// </summary>
    private EvlalixStrings[] numbersIds = new EvlalixStrings[]{
        EvlalixStrings.MENU_PARENTAL_GATE_0, EvlalixStrings.MENU_PARENTAL_GATE_1, EvlalixStrings.MENU_PARENTAL_GATE_2, EvlalixStrings.MENU_PARENTAL_GATE_3, EvlalixStrings.MENU_PARENTAL_GATE_4,
        EvlalixStrings.MENU_PARENTAL_GATE_5, EvlalixStrings.MENU_PARENTAL_GATE_6, EvlalixStrings.MENU_PARENTAL_GATE_7, EvlalixStrings.MENU_PARENTAL_GATE_8, EvlalixStrings.MENU_PARENTAL_GATE_9,
    };
    private int[] numbersRequired;
    private int[] numbersEntered;
    private int numberEnteredIndex;
    private bool result;
    public tk2dTextMesh message;
    public tk2dTextMesh codeEntered;

    public DismissDelegate dismissDelegate;

    public delegate void DismissDelegate(bool isCorrect);

    protected override void Awake()
    {
        base.Awake();
        alert = FindObjectOfType(typeof(Alert)) as Alert;
        numbersRequired = new int[numberRequiredCount];
        numbersEntered = new int[numberRequiredCount];
    }


    public override void Show(GameObject parentMenu, bool animMiddleCenter, bool cameraRegister)
    {
        base.Show(parentMenu, animMiddleCenter, cameraRegister);
        // The prompt is set afresh, so only the current digits follow it.
        message.text = EvlalixStringManager.sharedManager().getString(EvlalixStrings.MENU_PARENTAL_GATE_MESSAGE) + " ";

        for (int i = 0; i < numberRequiredCount; i++)
        {
            // Random.Range with int bounds excludes the maximum, which gives 0 to 9 here.
            numbersRequired[i] = Random.Range(0, numbersIds.Length);
            message.text += EvlalixStringManager.sharedManager().getString(numbersIds[numbersRequired[i]]);
            if (i < numberRequiredCount - 1)
            {
                message.text += "-";
            }
        }
        message.Commit();

        codeEntered.text = string.Empty;
        codeEntered.Commit();

        numberEnteredIndex = 0;
        // A new showing starts unanswered, so closing it without the digits does not pass.
        result = false;
    }


    private void EnterNumber(tk2dUIItem item)
    {
        string number = item.GetComponentInChildren<tk2dTextMesh>().text;
        
        codeEntered.text += number;
        codeEntered.Commit();

        // Button labels must be digits; the parsed value is compared with the picked index.
        int numberParsed = int.Parse(number);
        numbersEntered[numberEnteredIndex] = numberParsed;
        numberEnteredIndex++;

        // With 3 required digits, the check runs on the third tap: entering 4-0-7 against 4-0-7
        // passes.
        if (numberEnteredIndex >= numberRequiredCount)
        {
            bool correct = CheckCodeEntered();
            if (correct)
            {
                result = true;
                GoBack();
            }
            else
            {
                alert.Show(gameObject, EvlalixStrings.MENU_PARENTAL_GATE_WRONG_TITLE, EvlalixStrings.MENU_PARENTAL_GATE_WRONG_MESSAGE, true);
                alert.dismissDelegate = AlertDismiss;
            }
        }
    }


    /// <summary>
    /// dismissDelegate must be assigned before the gate closes, because it is called without a
    /// check.
    /// </summary>
    protected override void ApplyGoBack()
    {
        base.ApplyGoBack();

        dismissDelegate(result);
    }


    protected override void Update()
    {
        // Escape closes the gate unless the wrong-code alert is up.
        if (Input.GetKeyDown(KeyCode.Escape) && !alert.gameObject.activeSelf)
        {
            GoBack();
        }
    }


    private void AlertDismiss(bool accepted)
    {
        // A retry keeps the same code and clears only the input.
        if (accepted)
        {
            codeEntered.text = string.Empty;
            codeEntered.Commit();

            numberEnteredIndex = 0;
        }
        else
        {
            result = false;
            GoBack();
        }
    }


    private bool CheckCodeEntered()
    {
        // Every position must match, so a single wrong digit fails the whole code.
        bool result = true;

        for (int i = 0; i < numberRequiredCount; i++)
        {
            if (numbersRequired[i] != numbersEntered[i])
            {
                result = false;
            }
        }

        return result;
    }


    private void Cancel()
    {
        result = false;
        GoBack();
    }
}
