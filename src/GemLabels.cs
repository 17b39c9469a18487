using UnityEngine;

public class GemLabels : MonoBehaviour
{
    private int gem1;
    private int gem2;
    private int gem3;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
