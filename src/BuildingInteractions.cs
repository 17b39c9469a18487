/*
 * Wires the city's building buttons to their dialogs and keeps each button enabled only while its
 * building has something to offer. OnEnable looks up each building's button, board and title by
 * child name once and attaches click handlers. OnDisable strips those handlers and clears btnHome,
 * so the next enable repeats the setup. The static ProcessActions rebuilds the shared list of
 * available buildings from the world state. FixedUpdate polls that list to sync every button's
 * interactable flag and board visibility, so the buttons change only after a rebuild.
 */
using API;
using RTLTMPro;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BuildingInteractions : MonoBehaviour
{
    //btns
    private Button btnPrison;
    private Button btnAmusementPark;
    private Button btnBank;
    private Button btnBeautySalon;
    private Button btnWork;
    private Button btnSkillCenter;
    private Button btnCrimeCenter;
    private Button btnCulturalScientificCenter;
    private Button btnHospital;
    private Button btnStore;
    private Button btnHome;
    private Button btnSchool;
    private Button btnStadium;
    private Button btnTrade;
    private Button btnTerminal;

    //gameobjects
    private GameObject objPrison;
    private GameObject objAmusementPark;
    private GameObject objBank;
    private GameObject objBeautySalon;
    private GameObject objWork;
    private GameObject objSkillCenter;
    private GameObject objCrimeCenter;
    private GameObject objCulturalScientificCenter;
    private GameObject objHospital;
    private GameObject objStore;
    private GameObject objHome;
    private GameObject objSchool;
    private GameObject objStadium;
    private GameObject objTrade;
    private GameObject objTerminal;

    //texts
    private RTLTextMeshPro txtTerminal;
    private RTLTextMeshPro txtPrison;
    private RTLTextMeshPro txtAmusementPark;
    private RTLTextMeshPro txtBank;
    private RTLTextMeshPro txtBeautySalon;
    private RTLTextMeshPro txtWork;
    private RTLTextMeshPro txtSkillCenter;
    private RTLTextMeshPro txtCrimeCenter;
    private RTLTextMeshPro txtCulturalScientificCenter;
    private RTLTextMeshPro txtHospital;
    private RTLTextMeshPro txtStore;
    private RTLTextMeshPro txtHome;
    private RTLTextMeshPro txtSchool;
    private RTLTextMeshPro txtStadium;

    private void OnEnable()
    {
        // btnHome serves as the setup flag: it is null before the first enable and is reset in
        // OnDisable, so listeners are added once per enable and not stacked.
        if (btnHome == null)
        {
            SetBuilding("Home", API.Building.Home,
                    out btnHome, out objHome, out txtHome);
            SetBuilding("School", API.Building.School,
                    out btnSchool, out objSchool, out txtSchool);
            SetBuilding("Prison", API.Building.Prison,
                    out btnPrison, out objPrison, out txtPrison);
            SetBuilding("Stadium", API.Building.Stadium,
                    out btnStadium, out objStadium, out txtStadium);
            SetBuilding("Amusement Park", API.Building.AmusementPark,
                    out btnAmusementPark, out objAmusementPark, out txtAmusementPark);
            SetBuilding("Bank", API.Building.Bank,
                    out btnBank, out objBank, out txtBank);
            SetBuilding("Beauty Salon", API.Building.BeautySalon,
                    out btnBeautySalon, out objBeautySalon, out txtBeautySalon);
            SetBuilding("Work", API.Building.Work,
                    out btnWork, out objWork, out txtWork);
            SetBuilding("Skill Center", API.Building.SkillCenter,
                    out btnSkillCenter, out objSkillCenter, out txtSkillCenter);
            SetBuilding("CrimeCenter", API.Building.CrimeCenter,
                    out btnCrimeCenter, out objCrimeCenter, out txtCrimeCenter);
            SetBuilding("CulturalScientificCenter", API.Building.CulturalScientificCenter,
                    out btnCulturalScientificCenter, out objCulturalScientificCenter, out txtCulturalScientificCenter);
            SetBuilding("Hospital", API.Building.Hospital,
                    out btnHospital, out objHospital, out txtHospital);
            SetBuilding("Store", API.Building.Store,
                    out btnStore, out objStore, out txtStore);

            SetSpecialBuildings();
        }
    }

    /// <summary>
    /// The trade center and terminal open their own dialogs instead of the building viewer, so they
    /// are wired separately and get no title text.
    /// </summary>
    void SetSpecialBuildings()
    {
        btnTrade = transform.Find("TradeCenter").GetComponent<Button>();
        objTrade = transform.Find("TradeCenter/Board").gameObject;
        btnTrade.onClick.AddListener(ShowTradeCenterBuilding);
        btnTerminal = transform.Find("Terminal").GetComponent<Button>();
        objTerminal = transform.Find("Terminal/Board").gameObject;
        btnTerminal.onClick.AddListener(ShowTerminalBuilding);
    }

    private void ShowTradeCenterBuilding()
    {
        TradeCenter.Instance.ShowDialog();
    }


    private void ShowTerminalBuilding()
    {
        TerminalBuilding.Instance.ShowDialog();
    }

    private void SetBuilding(string oName, API.Building building,
                            out Button btn, out GameObject gameobject, out RTLTextMeshPro txt)
    {
        btn = transform.Find(oName).GetComponent<Button>();
        // The lambda captures the building argument, so each button opens its own building; the
        // home button also notifies the tutorial.
        btn.onClick.AddListener(() =>
        {
            BuildingViewer.Instance.ShowBuilding(building);
            if (building == API.Building.Home)
                TutorialManagerGame.Instance.HomeClicked();
        });
        // The named object must contain Board and Board/Title children; if one is missing, Find
        // returns null and the chained access throws.
        gameobject = transform.Find(oName + "/Board").gameObject;
        txt = transform.Find(oName + "/Board/Title").GetComponent<RTLTextMeshPro>();
    }

    private void FixedUpdate()
    {
        // This is skipped until world data exists. It runs every physics step but touches a button
        // only when the button's state differs from availability.
        if (GameData.world != null)
        {
            CheckBuildingAvailability(API.Building.Home, ref btnHome, ref objHome);
            CheckBuildingAvailability(API.Building.School, ref btnSchool, ref objSchool);
            CheckBuildingAvailability(API.Building.Terminal, ref btnTerminal, ref objTerminal);
            CheckBuildingAvailability(API.Building.Prison, ref btnPrison, ref objPrison);
            CheckBuildingAvailability(API.Building.Stadium, ref btnStadium, ref objStadium);
            CheckBuildingAvailability(API.Building.AmusementPark, ref btnAmusementPark, ref objAmusementPark);
            CheckBuildingAvailability(API.Building.Bank, ref btnBank, ref objBank);
            CheckBuildingAvailability(API.Building.BeautySalon, ref btnBeautySalon, ref objBeautySalon);
            CheckBuildingAvailability(API.Building.Work, ref btnWork, ref objWork);
            CheckBuildingAvailability(API.Building.SkillCenter, ref btnSkillCenter, ref objSkillCenter);
            CheckBuildingAvailability(API.Building.CrimeCenter, ref btnCrimeCenter, ref objCrimeCenter);
            CheckBuildingAvailability(API.Building.CulturalScientificCenter, ref btnCulturalScientificCenter, ref objCulturalScientificCenter);
            CheckBuildingAvailability(API.Building.Hospital, ref btnHospital, ref objHospital);
            CheckBuildingAvailability(API.Building.Store, ref btnStore, ref objStore);
            CheckBuildingAvailability(API.Building.TradeCenter, ref btnTrade, ref objTrade);
        }
    }

    private void CheckBuildingAvailability(API.Building building, ref Button btn, ref GameObject obj)
    {
        // When the two differ, the button and its board are switched together, so a board is shown
        // exactly while its building is available. For example, with Bank missing from the list
        // and its button interactable, the button becomes non-interactable and the board hides.
        if (AvailableBuildings.Contains(building) != btn.interactable)
        {
            btn.interactable = AvailableBuildings.Contains(building);
            obj.SetActive(btn.interactable);
        }
    }

    /// <summary>
    /// This list is shared by all instances and rebuilt only by ProcessActions. It starts empty, so
    /// every building reads as unavailable until the first rebuild.
    /// </summary>
    private static List<API.Building> AvailableBuildings = new List<API.Building>();

    public static void ProcessActions()
    {
        // The list is cleared and rebuilt rather than patched, so buildings whose actions have
        // disappeared are dropped.
        AvailableBuildings.Clear();

        // The trade center and terminal depend on world flags and costs rather than the action
        // list. Every other building is added once for each distinct building among the actions,
        // with duplicates skipped by Contains.
        if (GameData.world.CanBuyStocks || GameData.world.CanSellStocks)
            AvailableBuildings.Add(API.Building.TradeCenter);

        if (GameData.world.TravelBaseCost > 0 || GameData.world.ImmigrateBaseCost > 0)
            AvailableBuildings.Add(API.Building.Terminal);

        for (int i = 0; i < GameData.world.Actions.Length; i++)
            if (!AvailableBuildings.Contains(GameData.world.Actions[i].Building))
                AvailableBuildings.Add(GameData.world.Actions[i].Building);
    }

    void OnDisable()
    {
        // Listeners are removed here because OnEnable adds them again after btnHome is cleared
        // below.
        btnHome.onClick.RemoveAllListeners();
        btnSchool.onClick.RemoveAllListeners();
        btnTerminal.onClick.RemoveAllListeners();
        btnPrison.onClick.RemoveAllListeners();
        btnStadium.onClick.RemoveAllListeners();
        btnAmusementPark.onClick.RemoveAllListeners();
        btnBank.onClick.RemoveAllListeners();
        btnBeautySalon.onClick.RemoveAllListeners();
        btnWork.onClick.RemoveAllListeners();
        btnSkillCenter.onClick.RemoveAllListeners();
        btnCrimeCenter.onClick.RemoveAllListeners();
        btnCulturalScientificCenter.onClick.RemoveAllListeners();
        btnHospital.onClick.RemoveAllListeners();
        btnStore.onClick.RemoveAllListeners();
        btnTrade.onClick.RemoveAllListeners();
        btnHome = null;
    }
}
