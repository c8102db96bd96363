/*
 * Steps the Image's overrideSprite through animationFrames every timeBetweenFrames seconds and
 * loops. When _disableAtTheEndOfAnimation is set, it instead hides the Image after the last frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class SimpleImageAnimation : MonoBehaviour {
  public Sprite[] animationFrames;
  public float timeBetweenFrames = 0.2f;
  [SerializeField] private bool _disableAtTheEndOfAnimation;

  private Image _image;
 
  void OnEnable () {
    _image = GetComponent<Image>();
    if (_disableAtTheEndOfAnimation) _image.enabled = true;
    // Clearing coroutines first keeps two frame loops from running if the object is enabled again.
    StopAllCoroutines();
    StartCoroutine(frameAnimation());
  }

  IEnumerator frameAnimation (){
    int iFrame = 0;
    while (true) {
      // Index 0 is only assigned after a wrap, so at start the Image keeps its current sprite for
      // one interval.
      yield return new WaitForSeconds (timeBetweenFrames);
      iFrame ++;
      if (iFrame >= animationFrames.Length) {
        iFrame = 0;
        if (_disableAtTheEndOfAnimation) {
          _image.enabled = false;
          yield break;
        }
      }
      _image.overrideSprite = animationFrames[iFrame];
    }
  }
}
