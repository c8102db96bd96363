/*
 * Runs a one-time launch on start: smoke stays off during the load time, then the switch spring is
 * released, smoke starts and the block is destroyed. After the launch time the holding joints are
 * freed, the sprite darkens and the object fires along its up direction while the linked body
 * recoils.
 */
using System.Collections;
using UnityEngine;

public class timedShooter : MonoBehaviour
{
	public GameObject toastBlock;

	public SpringJoint2D spring;

	public SliderJoint2D toastSlider;

	public SpringJoint2D switchSpring;

	public ParticleSystem smoke;

	public Rigidbody2D body;

	public Sprite darkToast;

	public ParticleSystem launchParticles;

	public float loadTime = 2f;

	public float launchTime = 3.5f;

	public float power = 200f;

	public float recoilForce = 10f;

	private void Start()
	{
		StartCoroutine(Shooter());
	}

	private IEnumerator Shooter()
	{
		ParticleSystem.EmissionModule emission = smoke.emission;
		emission.enabled = false;
		yield return new WaitForSeconds(loadTime);
		switchSpring.enabled = false;
		emission.enabled = true;
		if (toastBlock != null)
		{
			Object.Destroy(toastBlock);
		}
		yield return new WaitForSeconds(launchTime);
		spring.enabled = false;
		toastSlider.enabled = false;
		switchSpring.enabled = true;
		GetComponent<SpriteRenderer>().sprite = darkToast;
		yield return null;
		Rigidbody2D toastBody = GetComponent<Rigidbody2D>();
		// The impulse is mass times power, so the speed change equals power whatever the mass; the
		// recoil uses continuous force mode.
		toastBody.AddForce(base.transform.up * toastBody.mass * power, ForceMode2D.Impulse);
		body.AddForce(-body.transform.up * body.mass * recoilForce);
		launchParticles.Play();
	}
}
