/*
 * Handles the referral-code step of the profile dialog. ShowState and the cancel button drive the
 * shared Animator, and SaveButtonClicked checks the typed code locally, sends it with
 * Auth.SetRefCode, and reloads user data once it is accepted.
 */
using API;
using TMPro;
using UnityEngine;

public class SetRefCode : MonoBehaviour
{
    private Animator animator;
    [SerializeField]
    private TMP_InputField text;
    void Start()
    {
        animator = GameObject.Find("Canvas/dlgProfile/BG").GetComponent<Animator>();
    }

    public void ShowState()
    {
        animator.SetInteger("NextState", 4);
        animator.Play("MainStateExit");
    }

    public void CancelButtonClicked()
    {
        animator.Play("RefCodeStateExit");
    }

    public async void SaveButtonClicked()
    {
        if (text.text.Length == 0)
        {
            GameManager.Instance.ShowToast("کد معرف را وارد نمایید.");
            return;
        }

        uint Code = 0;
        // uint.TryParse rejects signs, non-digits and values above the uint range.
        if (!uint.TryParse(text.text, out Code))
        {
            GameManager.Instance.ShowToast("کد معرف صحیح نمی باشد.");
            return;
        }

        // The range is inclusive: 12345 is rejected and 123456789 passes.
        if (Code < 100000000 || Code > 999000000)
        {
            GameManager.Instance.ShowToast("کد معرف صحیح نمی باشد.");
            return;
        }

        GameManager.Instance.ShowLoading();

        var res = await Auth.SetRefCode(Code);

        // The loader is hidden before the result is checked and shown again only for the reload.
        GameManager.Instance.HideLoading();

        // A failed request shows a retry message, while a rejection by the server shows the same
        // invalid-code toast as the local checks.
        if (!res.Success)
        {
            GameManager.Instance.ShowToast("خطا در بررسی کد. مجددا تلاش نمایید.");
            return;
        }
        if (!res.Response.Success)
        {
            GameManager.Instance.ShowToast("کد معرف صحیح نمی باشد.");
            return;
        }

        GameManager.Instance.ShowLoading();

        await GameManager.Instance.ReloadUserData();

        GameManager.Instance.HideLoading();

        animator.Play("RefCodeStateExit");
    }
}
