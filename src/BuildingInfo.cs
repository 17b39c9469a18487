/*
 * Fills a building's info panel from the world's action infos, and maps buildings and progress
 * values to display text and colors. SetInfo walks every action info for the given building and
 * page, switches on its type, and turns on the matching child section. It then fills that
 * section's icon, labels and progress bars from positional Details entries. Missing Details
 * entries become empty text ("-" for a workplace), so short arrays are tolerated, while progress
 * values are read by index. Every bar's color comes from GetProgressColor, and GetBuildingName is
 * a separate label lookup.
 */
using RTLTMPro;
using System;
using UnityEngine;
using UnityEngine.UI;

public static class BuildingInfo
{
    static Color colGreen = new Color(0.004449993f, 0.9433962f, 0.1728062f, 1.0f);
    static Color colYellow = new Color(1f, 0.9433962f, 0.1728062f, 1.0f);
    static Color colRedLight = new Color(1f, 0f, 0f, 1.0f);

    public static void SetInfo(Transform infoArea, API.Building building, int pageNo)
    {
        // Several matching infos can fill several sections in one call; sections are only switched
        // on here, never off.
        foreach (var a in GameData.world.ActionInfos)
            if (a.Building == building && a.PageNo == pageNo)
            {
                switch (a.Type)
                {
                    case API.ActionInfoType.Person:
                        infoArea.Find("Person").gameObject.SetActive(true);

                        API.Base.Lazy_Load_Resource(a.Icon, infoArea.Find("Person/Avatar").GetComponent<Image>());
                        // Details is positional: entry 0 is the name, entries 1 and 2 are joined
                        // on two lines with a years suffix after entry 2, and entry 3 equal to "D"
                        // shows the dead marker.
                        infoArea.Find("Person/Name").GetComponent<RTLTextMeshPro>().text = a.Details.Length == 0 ? "" : a.Details[0];
                        infoArea.Find("Person/RelationAge").GetComponent<RTLTextMeshPro>().text = a.Details.Length < 3 ? "" : a.Details[1] + "\r\n" + a.Details[2] + " ساله";
                        infoArea.gameObject.GetChild("Person/Avatar/Dead").SetActive(a.Details.Length >= 4 && a.Details[3] == "D");

                        // There are at most four progress rows. Rows past the number of titles are
                        // hidden, and each shown row reads ProgressValues at the same index, so
                        // the values array must be at least as long as the titles array.
                        for (int i = 0; i < 4; i++)
                        {
                            if (a.ProgressTitles.Length <= i)
                            {
                                infoArea.gameObject.GetChild("Person/ProgressItem" + (i + 1)).SetActive(false);
                            }
                            else
                            {
                                infoArea.gameObject.GetChild("Person/ProgressItem" + (i + 1)).SetActive(true);
                                infoArea.Find("Person/ProgressItem" + (i + 1) + "/Title").GetComponent<RTLTextMeshPro>().text = a.ProgressTitles[i];
                                // Values are percentages: 45 becomes a fill of 0.45.
                                infoArea.Find("Person/ProgressItem" + (i + 1) + "/ProgressBar/Fill").GetComponent<Image>().fillAmount = a.ProgressValues[i] / 100f;
                                infoArea.Find("Person/ProgressItem" + (i + 1) + "/ProgressBar/Fill").GetComponent<Image>().color = GetProgressColor(a.ProgressValues[i]);
                            }
                        }
                        break;

                    case API.ActionInfoType.School:
                        infoArea.Find("School").gameObject.SetActive(true);

                        API.Base.Lazy_Load_Resource(a.Icon, infoArea.Find("School/Icon").GetComponent<Image>());
                        infoArea.Find("School/Name").GetComponent<RTLTextMeshPro>().text = a.Details.Length == 0 ? "" : a.Details[0];
                        infoArea.Find("School/Level").GetComponent<RTLTextMeshPro>().text = a.Details.Length < 2 ? "" : a.Details[1];
                        infoArea.Find("School/Subject").GetComponent<RTLTextMeshPro>().text = a.Details.Length < 3 ? "" : a.Details[2];

                        // Unlike the person section, this reads the first title and value
                        // unconditionally, so a school info needs at least one progress entry; the
                        // same holds for Work and Skill.
                        infoArea.Find("School/ProgressItem1/Title").GetComponent<RTLTextMeshPro>().text = a.ProgressTitles[0];
                        infoArea.Find("School/ProgressItem1/ProgressBar/Fill").GetComponent<Image>().fillAmount = a.ProgressValues[0] / 100f;
                        infoArea.Find("School/ProgressItem1/ProgressBar/Fill").GetComponent<Image>().color = GetProgressColor(a.ProgressValues[0]);
                        break;

                    case API.ActionInfoType.Work:
                        infoArea.Find("Work").gameObject.SetActive(true);

                        API.Base.Lazy_Load_Resource(a.Icon, infoArea.Find("Work/Icon").GetComponent<Image>());
                        infoArea.Find("Work/Name").GetComponent<RTLTextMeshPro>().text = a.Details.Length == 0 ? "" : a.Details[0];
                        infoArea.Find("Work/Workplace").GetComponent<RTLTextMeshPro>().text = a.Details.Length < 2 ? "-" : a.Details[1];
                        infoArea.Find("Work/Salary").GetComponent<RTLTextMeshPro>().text = "حقوق سالیانه: " + (a.Details.Length < 3 ? "" : a.Details[2]);

                        infoArea.Find("Work/ProgressItem1/Title").GetComponent<RTLTextMeshPro>().text = a.ProgressTitles[0];
                        infoArea.Find("Work/ProgressItem1/ProgressBar/Fill").GetComponent<Image>().fillAmount = a.ProgressValues[0] / 100f;
                        infoArea.Find("Work/ProgressItem1/ProgressBar/Fill").GetComponent<Image>().color = GetProgressColor(a.ProgressValues[0]);
                        break;

                    case API.ActionInfoType.General:
                        infoArea.Find("General").gameObject.SetActive(true);

                        // When the icon string is null or empty, the icon is hidden and no load is
                        // started.
                        bool showIcon = a.Icon != null && a.Icon.Length > 0;
                        infoArea.gameObject.GetChild("General/Icon").SetActive(showIcon);
                        if (showIcon)
                            API.Base.Lazy_Load_Resource(a.Icon, infoArea.gameObject.GetChild("General/Icon").GetComponent<Image>());
                        infoArea.Find("General/Title").GetComponent<RTLTextMeshPro>().text = a.Details.Length == 0 ? "" : a.Details[0];
                        // The ?? binds tighter than ?:, so a second entry that is present but null
                        // also becomes empty text.
                        infoArea.Find("General/Subtitle").GetComponent<RTLTextMeshPro>().text = a.Details.Length < 2 ? "" : a.Details[1] ?? "";
                        break;

                    case API.ActionInfoType.Skill:
                        infoArea.Find("Skill").gameObject.SetActive(true);

                        API.Base.Lazy_Load_Resource(a.Icon, infoArea.Find("Skill/Icon").GetComponent<Image>());
                        infoArea.Find("Skill/Title").GetComponent<RTLTextMeshPro>().text = a.Details.Length == 0 ? "" : a.Details[0];
                        infoArea.Find("Skill/Subtitle").GetComponent<RTLTextMeshPro>().text = a.Details.Length < 2 ? "" : a.Details[1];
                        infoArea.Find("Skill/ProgressItem1/Title").GetComponent<RTLTextMeshPro>().text = a.ProgressTitles[0];
                        infoArea.Find("Skill/ProgressItem1/ProgressBar/Fill").GetComponent<Image>().fillAmount = a.ProgressValues[0] / 100f;
                        infoArea.Find("Skill/ProgressItem1/ProgressBar/Fill").GetComponent<Image>().color = GetProgressColor(a.ProgressValues[0]);
                        break;
                }
            }
    }

    /// <summary>
    /// Piecewise color ramp: red up to 20, a blend from red to yellow over 21 to 30, yellow over 31
    /// to 60, a blend from yellow to green over 61 to 69, and green from 70. For v = 65 the factor
    /// is 10*(0.65-0.6) = 0.5, halfway between yellow and green. At v = 30 the factor reaches 1.0,
    /// so the ramp meets plain yellow without a jump.
    /// </summary>
    private static Color GetProgressColor(byte v)
    {
        if (v >= 70)
        {
            return colGreen;
        }
        else if (v > 60)
        {
            return Color.Lerp(colYellow, colGreen, 10.0f * (v / 100f - 0.6f));
        }
        else if (v > 30)
        {
            return colYellow;
        }
        else if (v > 20)
        {
            return Color.Lerp(colRedLight, colYellow, 10.0f * (v / 100f - 0.2f));
        }
        else return colRedLight;
    }

    /// <summary>
    /// Returns the Persian display label for a building; any value not listed yields "???".
    /// </summary>
    public static string GetBuildingName(API.Building building)
    {
        switch (building)
        {
            case API.Building.AmusementPark: return "شهربازی";
            case API.Building.Bank: return "بانک";
            case API.Building.BeautySalon: return "سالن زیبایی";
            case API.Building.CrimeCenter: return "خلافکده";
            case API.Building.CulturalScientificCenter: return "مرکز علمی فرهنگی";
            case API.Building.TradeCenter: return "بورس راز ارز";
            case API.Building.Home: return "خانه";
            case API.Building.Hospital: return "بیمارستان";
            case API.Building.Prison: return "زندان";
            case API.Building.School: return "تحصیلات";
            case API.Building.SkillCenter: return "مرکز مهارت آموزی";
            case API.Building.Stadium: return "ورزشگاه";
            case API.Building.Store: return "فروشگاه";
            case API.Building.Terminal: return "ترمینال";
            case API.Building.Work: return "اشتغال";
        }
        return "???";
    }
}
