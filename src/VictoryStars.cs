/*
 * Bursts star particles in the winner's colour when a score wins the game, listening to
 * BaseScene.PlayerScored only while enabled.
 */
using UnityEngine;

public class VictoryStars : MonoBehaviour {

    public Material blueStarMat;
    public Material redStarMat;

    private ParticleSystem _particleSystem;
    public Renderer _renderer;

    private void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
        _renderer = _particleSystem.GetComponent<Renderer>();
    }

    void OnEnable()
    {
        BaseScene.PlayerScored += Play;
    }

    void OnDisable()
    {
        // Unsubscribing keeps a disabled object from receiving scores.
        BaseScene.PlayerScored -= Play;
    }

    void Play(int player, int score, bool playerWon)
    {
        // Scores that do not win are ignored.
        if (playerWon)
        {
            // Player 1 gets blue; anyone else gets red.
            if (player == 1)
            {
                _renderer.material = blueStarMat;
            }
            else
            {
                _renderer.material = redStarMat;
            }
            _particleSystem.Play();
        }
    }
}
