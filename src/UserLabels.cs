/*
 * Keeps the upper bar's character name, money and avatar in step with GameData.world. Start caches
 * the three UI elements and shows the current values. Update then compares cached copies with the
 * world each frame and touches the UI only for fields that changed.
 */
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

using TMPro;
using API;

public class UserLabels : MonoBehaviour
{
    async void Start()
    {
        objName = GameObject.Find("Canvas/Upper Bar/Character Name/Title").GetComponent<RTLTextMeshPro>();
        objMoney = GameObject.Find("Canvas/Upper Bar/Money/Value").GetComponent<RTLTextMeshPro>();
        objAvatar = GameObject.Find("Canvas/Upper Bar/Avatar Box/Avatar").GetComponent<Image>();

        if (GameData.world != null)
        {
            this.money = GameData.world.Money;
            objMoney.text = this.money.AsMoneyString();

            this.charName = GameData.world.Fullname;
            objName.text = charName;

            GameObject.Find("Canvas/Upper Bar/Character Name").GetComponent<AutoTextSize>().Set_Size();

            this.charAvatar = GameData.world.Avatar;
            this.objAvatar.sprite = await API.Base.Load_Resource(this.charAvatar);
        }
    }

    /// <summary>
    /// Last shown values, compared against the world to detect changes; if the world was null at
    /// Start they stay at their defaults until the first update.
    /// </summary>
    long money;

    string charName = "";
    string charAvatar = "";

    [SerializeField]
    Animator MoneyAnimator;

    RTLTextMeshPro objName;
    RTLTextMeshPro objMoney;
    Image objAvatar;

    private async void Update()
    {
        if (GameData.world == null) return;
        if (this.money != GameData.world.Money)
        {
            // The animation direction comes from the old and new amounts: going from 100 to 250
            // plays Increase.
            MoneyAnimator.Play(this.money < GameData.world.Money ? "Increase" : "Decrease");

            this.money = GameData.world.Money;
            this.objMoney.text = this.money.AsMoneyString();
        }

        if (charName != GameData.world.Fullname)
        {
            this.charName = GameData.world.Fullname;
            objName.text = charName;

            GameObject.Find("Canvas/Upper Bar/Character Name").GetComponent<AutoTextSize>().Set_Size();
        }

        if (charAvatar != GameData.world.Avatar)
        {
            // The avatar name is stored before the await, so later frames do not start the same
            // load again while it runs.
            this.charAvatar = GameData.world.Avatar;
            this.objAvatar.sprite = await API.Base.Load_Resource(this.charAvatar);
        }
    }


}
