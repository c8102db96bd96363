/*
 * Shows a shield object and reports immunity for a given number of seconds, counting down each
 * frame and hiding the shield when the time runs out; the shield starts hidden.
 */
using Level.Mechanics;

public class EnergyShield : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject energyShield;

    private bool _immune;
    private float _timer;

    // Use this for initialization
	void Start ()
	{
        DisableEnergyShield();
	}
	
	// Update is called once per frame
	void Update () 
    {
        _timer -= UnityEngine.Time.deltaTime;

	    // The _immune check stops the timer, which keeps falling below zero, from disabling the
	    // shield again on every frame.
	    if (_timer <= 0f && _immune) {
            DisableEnergyShield();
        }
	}

    public void EnableEnergyShield(float activeTime)
    {
        var renderer = energyShield.GetComponent<UnityEngine.SpriteRenderer>();
        var color = renderer.color;

        energyShield.SetActive(true);
       
        _immune = true;
        // Each call replaces the remaining time rather than adding to it; for example, a 3-second
        // call during a 15-second shield leaves only 3 seconds.
        _timer = activeTime;
    }

    public void DisableEnergyShield()
    {
        var renderer = energyShield.GetComponent<UnityEngine.SpriteRenderer>();
        var color = renderer.color;

        energyShield.SetActive(false);
        
        _immune = false;
    }

    public bool IsImmune()
    {
        return _immune;
    }
}
