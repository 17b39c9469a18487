/*
 * Button handler that opens the shopping dialog with argument 1.
 */
using UnityEngine;

public class Store : MonoBehaviour
{
	public void OnClick() {
        GameManager.Shopping.ShowShoppingDialog(1);
    }
}
