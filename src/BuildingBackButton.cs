/*
 * Steps back one level in the building viewer. At one page or fewer it closes the viewer;
 * otherwise it pops the last path and page entries, resets the tab to 1 and redraws.
 */
using UnityEngine;

public class BuildingBackButton : MonoBehaviour
{
    public void Click()
    {
		if (BuildingViewer.Instance.curPage.Count <= 1)
		{
            BuildingViewer.Instance.curPage.Clear();
			BuildingViewer.Instance.HideBuilding();
		}
		else
		{
            BuildingViewer.Instance.curPath.RemoveAt(BuildingViewer.Instance.curPath.Count - 1);
            BuildingViewer.Instance.curPage.RemoveAt(BuildingViewer.Instance.curPage.Count - 1);
			BuildingViewer.Instance.curTab = 1;
            BuildingViewer.Instance.RefreshBuildingView();
		}
    }
}
