/*
 * After every 3 s idle, plays NiniSprites forward and then backward, each frame lasting 0.5 / n
 * seconds, then goes idle again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using API;
using UnityEngine.UI;

public class NiniAnimation : MonoBehaviour
{
    private Image niniImage;
    
    [SerializeField]
    private Sprite[] NiniSprites;

    private float niniTimer;
    private int niniSpriteIndex;
    private bool niniIsplaying;
    
    private const float niniPlayingTime = 0.5f;
    private const float niniHoldingTime = 3f;

    // Start is called before the first frame update
    void Start()
    {
        niniImage = GameObject.Find("NiniAnimation").GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!niniIsplaying)
        {
            niniTimer += Time.deltaTime;
            if (niniTimer > niniHoldingTime)
            {
                niniTimer = 0;
                niniSpriteIndex = 0;
                niniIsplaying = true;
            }
        }
        else
        {
            // Index runs from 1 to 2n - 1. With n = 4, indices 1 to 3 show sprites 1 to 3 and
            // indices 4 to 7 show sprites 3, 2, 1, 0. At 8 playback stops, leaving sprite 0
            // visible.
            int n = NiniSprites.Length;
            niniTimer += Time.deltaTime;
            if(niniTimer >= niniPlayingTime/n)
            {
                niniTimer = 0;
                niniSpriteIndex++;

                if (niniSpriteIndex >= 2 * n)
                {
                    niniTimer = 0;
                    niniIsplaying = false;
                    return;
                }
                    
                if (niniSpriteIndex < n)
                {
                    niniImage.sprite = NiniSprites[niniSpriteIndex];
                }
                else
                {
                    niniImage.sprite = NiniSprites[2*n - niniSpriteIndex - 1 ];
                }
            }
        }
    }
}
