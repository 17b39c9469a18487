/*
 * Handles the username section of the profile dialog. Animations switch between the main and
 * username states, and Save validates the name, submits it and reloads user data.
 */
using UnityEngine;
using TMPro;
using System;
using API;

public class UsernameChange : MonoBehaviour
{
    private Animator animator;
    [SerializeField] TMP_InputField text;

    void Start()
    {
        animator = GameObject.Find("Canvas/dlgProfile/BG").GetComponent<Animator>();
    }

    public void ShowState()
    {
        animator.SetInteger("NextState", 1);
        animator.Play("MainStateExit");
    }

    public void CancelButtonClicked()
    {
        animator.Play("UsernameStateExit");
    }

    public async void SaveButtonClicked()
    {
        // Empty input, and lengths outside 5 to 20 characters inclusive, are rejected locally with
        // separate toasts before any request is sent.
        if (text.text.Length == 0)
        {
            GameManager.Instance.ShowToast("نام کاربری جدید را وارد نمایید");
            return;
        }

        if (text.text.Length < 5 || text.text.Length > 20)
        {
            GameManager.Instance.ShowToast("طول نام کاربری باید بین 5 تا 20 باشد");
            return;
        }

        GameManager.Instance.ShowLoading();
        var res = await Auth.SetUsername(text.text);
        GameManager.Instance.HideLoading();

        // The checks run in order: a failed request, then a taken name, then a rejected name, each
        // stopping with its own message. Only an accepted name reloads user data and closes the
        // section.
        if (!res.Success)
        {
            GameManager.Instance.ShowToast("خطا در ثبت نام کاربری. لطفا مجددا تلاش نمایید.");
            return;
        }

        if (res.Response.IsDuplicate)
        {
            GameManager.Instance.ShowToast("این نام کاربری قبلا ثبت شده. نام دیگری وارد نمایید.");
            return;
        }

        if (!res.Response.IsValid)
        {
            GameManager.Instance.ShowToast("این نام کاربری قابل ثبت نمی‌باشد. نام دیگری انتخاب نمایید");
            return;
        }

        GameManager.Instance.ShowLoading();
        await GameManager.Instance.ReloadUserData();
        GameManager.Instance.HideLoading();

        animator.Play("UsernameStateExit");
    }
}
