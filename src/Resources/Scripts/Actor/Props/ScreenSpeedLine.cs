/*
 * Scrolls a speed-line texture sideways. It draws at sorting order 20 and starts with a random
 * offset and a thin random height. Each frame it advances the offset until its counter passes 1,
 * then restarts both at -1.
 */
using UnityEngine;

public class ScreenSpeedLine : MonoBehaviour {

    public float Speed = 10;

    private float delta = -1.0f;

	// Use this for initialization
	void Awake () {
        GetComponent< MeshRenderer >().sortingOrder = 20;
    }

    void Start()
    {
        RandomOffset();
        RandomScale();
    }
	
    private void RandomScale()
    {
        // Height between 0.1 and 0.3, with a fixed width of 80.
        float yscale = Random.Range(0.1f, 0.3f);
        this.transform.localScale = new Vector3(80, yscale, 1);  
    }
    private void RandomSpeed(){
        float speech = Random.Range(3f,6f);
        this.Speed = speech;
    }
    private void RandomOffset() {
        float xOffset = Random.Range(0f, 2f);
        this.renderer.material.mainTextureOffset = new Vector2(xOffset-1, 0);     
    }
    void Update () {
        UVAnimation();   
    }

    private void UVAnimation()
    {
        // Example: Speed 10 at 0.02 s per frame adds 0.2 per frame, so the counter goes from -1
        // past 1 in about 11 frames.
        if (delta <= 1)
        {
            delta += Time.deltaTime * Speed;
            renderer.material.mainTextureOffset += new Vector2(Time.deltaTime * Speed, 0);
        }
        else
        {
            delta = -1.0f;
            renderer.material.mainTextureOffset = new Vector2(-1f, 0f);
        }
    }

}
