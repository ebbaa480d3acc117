/*
 * Colours a power-up effect, made of three line renderers and a particle system, from the entry in
 * effectSets whose powerUp equals powupType.
 */
using UnityEngine;
using System.Collections;

public class EffectVisualController : MonoBehaviour {

	public enum TypeofPowup{
		Jump,
		Invulnerability
	}

	[System.Serializable] 
	public struct effectSet{
		public TypeofPowup powerUp;
		public Gradient gradientBase;
		public Gradient gradientThin;
		public Gradient gradientOutline;
		public Color colorSparks;
	}

	[SerializeField] private effectSet[] effectSets;
	[Header("Current Properties")]
	public TypeofPowup powupType;
	[SerializeField] private LineRenderer targetBase;
	[SerializeField] private LineRenderer targetThin;
	[SerializeField] private LineRenderer targetOutline;
	[SerializeField] private ParticleSystem targetPS;
	public bool editMode;


	/// <summary>
	/// With editMode on, colours are reapplied every 0.05 s so edits to powupType or the sets show
	/// while playing; otherwise they are applied once.
	/// </summary>
	void Start(){ if (!editMode) ChangeColor(); else StartCoroutine (RealtimeUpdate()); }


	private IEnumerator RealtimeUpdate()
	{
		ChangeColor ();
		yield return new WaitForSeconds(.05f);
		StartCoroutine (RealtimeUpdate());
	}

	private void ChangeColor()
	{
		for (int i = 0; i < effectSets.Length; ++i)
		{
			effectSet set = effectSets [i];
			// The first matching entry wins; with no match the targets keep their current colours.
			if (powupType == set.powerUp)
			{
				targetBase.colorGradient = set.gradientBase;
				targetThin.colorGradient = set.gradientThin;
				targetOutline.colorGradient = set.gradientOutline;
				targetPS.startColor = set.colorSparks;
				break;
			}
		}
	}
}
