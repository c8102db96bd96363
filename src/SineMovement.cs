/*
 * Patrols the object left and right between -border and border and mirrors it at each turn, while
 * adding a slight vertical bob.
 */
using UnityEngine;

public class SineMovement : MonoBehaviour {

    private Transform _transform;
    public float amplitude = 0.5f;
    public float speed   = 15f;
    public float border    = 20f;  

    private int direction = -1;   
    
    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Summed over frames, cos(Time.time)·amplitude·deltaTime gives a height that swings about
        // ±amplitude, like sin(Time.time).
        Vector3 pos = _transform.position + new Vector3(direction * speed * Time.deltaTime, Mathf.Cos(Time.time) * amplitude * Time.deltaTime, 0);
        if (pos.x >= border)
        {
            direction *= -1;
            // Direction 1 yields x-scale -1, mirroring the sprite.
            _transform.localScale = new Vector3(-direction, 1, 1);
        }
        else if (pos.x < -border)
        {
            direction *= -1;
            _transform.localScale = new Vector3(-direction, 1, 1);
        }

        _transform.position = pos;
        
    }
}
