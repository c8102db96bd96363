/*
 * Slides a stripe along x at _runSpeed units per second and snaps it back to its start once it is
 * 500 units away on either side. Show and Hide toggle it by scale.
 */
using UnityEngine;

public partial class WinScoreStripe : MonoBehaviour {

    [SerializeField] private float _runSpeed;

    private Transform _transform;

    // Use this for initialization
    void Start () {
        _transform = GetComponent<Transform>();
        _startPosition = _transform.position;
        // Hidden at start by zero scale, but it keeps moving while hidden, since Update still
        // runs.
        Hide();
	}

    void Hide()
    {
        _transform.localScale = new Vector3(0, 0, 0);
    }

    void Show()
    {
        _transform.localScale = new Vector3(1, 1, 1);
    }

    // Update is called once per frame
    void Update ()
    {
        // Do moving
        _transform.position += new Vector3(1, 0, 0)*Time.deltaTime*_runSpeed;

        // Go back to start only if already reached end
        if (_transform.position.x >= _startPosition.x + 500)
        {
            // A negative _runSpeed reaches the lower bound instead, so both directions loop.
            _transform.position = _startPosition;
        }
        else if (_transform.position.x <= _startPosition.x - 500)
        {
            _transform.position = _startPosition;
        } 
        
        
        // Testing hide/show
        if (Input.GetKeyDown(KeyCode.S))
        {
            Show();
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            Hide();
        }
        
    }
}
