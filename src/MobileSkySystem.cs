/*
 * Drives a day–night cycle from one normalized time value in [0, 1). Each frame it advances that
 * value, turns the sun and moon light transforms one full revolution per cycle, and cross-fades
 * the sky mesh material between four sky textures. It also pushes derived colours into
 * RenderSettings ambient light and fog, the sun light and, optionally, the terrain grass tint.
 * Start lays out the scene and applies the state for the initial time once. Update repeats the
 * same sequence only while started is true, adding speed easing, fog distances, audio fades and
 * moon light handling. Both share the colour fields and the sky renderer cached in Start.
 */
using UnityEngine;

public class MobileSkySystem : MonoBehaviour {

	/// <summary>
	/// Gates Update only; Start applies the initial time whether or not this is set.
	/// </summary>
	public bool started;
	/// <summary>
	/// Multiplies the sky root's scale in Start and sets the billboard distance to 0.9 of it, so
	/// 1000 places the sun and moon 900 units from the sky centre along their light axes.
	/// </summary>
	public float scaleFactor = 1000;
	public Texture2D morningSky, afternoonSky, eveningSky, nightSky;
	/// <summary>
	/// Seconds per full cycle at speed factor 1; with the default 1800 and multiplair at 0.75, a
	/// cycle lasts 2400 seconds.
	/// </summary>
	public float dayInterval = 1800;
	/// <summary>
	/// Normalized time of day: 0 to 0.25 blends night into morning, 0.25 to 0.5 morning into
	/// afternoon, 0.5 to 0.75 afternoon into evening, and 0.75 to 1 evening into night.
	/// </summary>
	public float time = 0.4f;
	/// <summary>
	/// Vertical texture coordinate at which the sky textures are sampled, at horizontal centre 0.5,
	/// for the fog colour when useSkyForEffects is on; ambientCorrect plays the same role for
	/// ambient light.
	/// </summary>
	public float pixelCorrect = 0.5f;
	public bool useSkyForEffects;
	/// <summary>
	/// Used instead of the sky textures when useSkyForEffects is off; each is sampled along its
	/// horizontal axis at u = time, v = 0.5.
	/// </summary>
	public Texture2D customAmbientLight, customFogColor, customCloudsTint;
	public float ambientCorrect = 0.6f;
	public Texture2D[] clouds;
	public Transform cloudsMesh, clearSkyMesh;
	public float cloudsSpeed = 0.333f;
	/// <summary>
	/// Euler angles of the lights at time 0; Start adds time * 360 to each x before applying them.
	/// </summary>
	public Vector3 sunStartAngles = new Vector3 (-90, 270, 0);
	public Vector3 moonStartAngles = new Vector3(90, 0, 0);

	public Texture2D sunColorGradient;
	public Transform sunBillboard, sunDirectLight;
	public Transform moonBillboard, moonDirectLight;
	public bool affectTerrain;
	/// <summary>
	/// Last sampled sky colours: the pixelCorrect pair blends into lerpedColor for fog, and the
	/// ambientCorrect pair into aLerpedColor for ambient light. They keep their previous values,
	/// grey at first, while useSkyForEffects is off.
	/// </summary>
	Color mainColor, secondColor;
	Color aMainColor, aSecondColor;
	Color lerpedColor = Color.gray, aLerpedColor = Color.gray;
	/// <summary>
	/// Day counter, incremented each time Update wraps time; cloud catches up to it at most once
	/// per day, when the clouds tint alpha is exactly 0.
	/// </summary>
	int day = 1;
	int cloud;
	/// <summary>
	/// Speed factor applied to time and rotation, eased by Update toward a target per quarter of
	/// the cycle; it also scales the fog distances.
	/// </summary>
	float multiplair = 0.75f;
	/// <summary>
	/// Added to both fog distances; when positive and the moon light is on, it also sets the moon
	/// light intensity.
	/// </summary>
	public float fogAdder;

	public Color flareMoonColor;
	public bool night;
	Renderer sr, cr;

	void Start () {
		// The renderers are cached here before any material access, since every later sky update
		// goes through sr.
		sr = clearSkyMesh.GetComponent<Renderer> ();
		cr = cloudsMesh.GetComponent<Renderer> ();
		// Scales the whole hierarchy above the sky mesh, not just the mesh.
		clearSkyMesh.root.localScale = clearSkyMesh.root.localScale * scaleFactor;
		sunDirectLight.position = clearSkyMesh.position;
		moonDirectLight.position = clearSkyMesh.position;
		// Offsets the start angles so the lights match the initial time: time 0.4 adds 144
		// degrees, turning the sun x angle from -90 to 54.
		sunStartAngles.x += time * 360;
		moonStartAngles.x += time * 360;
		sunDirectLight.localEulerAngles = sunStartAngles;
		moonDirectLight.localEulerAngles = moonStartAngles;
		sunBillboard.position = clearSkyMesh.position;
		moonBillboard.position = clearSkyMesh.position;

		// The billboards copy the light rotation before being parented. The following Translate,
		// in their own axes, then moves them back along the light's forward axis, and from then on
		// they orbit with the light.
		sunBillboard.rotation = sunDirectLight.rotation;
		moonBillboard.rotation = moonDirectLight.rotation;
		sunBillboard.parent = sunDirectLight;
		moonBillboard.parent = moonDirectLight;
		sunBillboard.Translate (-Vector3.forward * scaleFactor * 0.9f);
		moonBillboard.Translate (-Vector3.forward * scaleFactor * 0.9f);
		// One frame's rotation, without the multiplair factor that Update applies.
		float delta = Time.deltaTime / dayInterval * 360f;

		sunDirectLight.Rotate (Vector3.right * delta);
		moonDirectLight.Rotate (Vector3.right * delta);

		cloudsMesh.Rotate (0, cloudsSpeed * Time.deltaTime, 0);
		float blendFactor = time;

		// Each quarter picks a texture pair and a blend factor running 0 to 1 or 1 to 0, so the
		// texture two quarters share is fully weighted at their boundary. The same factor drives
		// Color.Lerp from the _MainTex texture toward the _Texture2 one; time 0.1 gives 0.4
		// between night and morning.
		if (time < 0.25) {
			blendFactor = time * 4;
			sr.material.SetFloat ("_Blend", blendFactor);
			sr.material.SetTexture ("_MainTex", nightSky);
			sr.material.SetTexture ("_Texture2", morningSky);
			if (useSkyForEffects) {
				mainColor = nightSky.GetPixelBilinear (0.5f, pixelCorrect);
				secondColor = morningSky.GetPixelBilinear (0.5f, pixelCorrect);
				lerpedColor = Color.Lerp (mainColor, secondColor, blendFactor);

				aMainColor = nightSky.GetPixelBilinear (0.5f, ambientCorrect);
				aSecondColor = morningSky.GetPixelBilinear (0.5f, ambientCorrect);
				aLerpedColor = Color.Lerp (aMainColor, aSecondColor, blendFactor);
			}
		}
		else if (time < 0.5) {
			// Falls from 1 at time 0.25 to 0 at 0.5; time 0.3 gives 0.8, still mostly morning.
			blendFactor = 1 - (time - 0.25f) * 4;
			sr.material.SetFloat ("_Blend", blendFactor);
			sr.material.SetTexture ("_MainTex", afternoonSky);
			sr.material.SetTexture ("_Texture2", morningSky);

			if (useSkyForEffects) {
				mainColor = afternoonSky.GetPixelBilinear (0.5f, pixelCorrect);
				secondColor = morningSky.GetPixelBilinear (0.5f, pixelCorrect);
				lerpedColor = Color.Lerp (mainColor, secondColor, blendFactor);

				aMainColor = afternoonSky.GetPixelBilinear (0.5f, ambientCorrect);
				aSecondColor = morningSky.GetPixelBilinear (0.5f, ambientCorrect);
				aLerpedColor = Color.Lerp (aMainColor, aSecondColor, blendFactor);
			}
		}
		else if (time < 0.75) {
			// Rises from 0 at 0.5, pure afternoon, to 1 at 0.75, pure evening.
			blendFactor = (time - 0.5f) * 4;
			sr.material.SetFloat ("_Blend", blendFactor);

			sr.material.SetTexture ("_MainTex", afternoonSky);
			sr.material.SetTexture ("_Texture2", eveningSky);
			if (useSkyForEffects) {
				mainColor = afternoonSky.GetPixelBilinear (0.5f, pixelCorrect);
				secondColor = eveningSky.GetPixelBilinear (0.5f, pixelCorrect);
				lerpedColor = Color.Lerp (mainColor, secondColor, blendFactor);


				aMainColor = afternoonSky.GetPixelBilinear (0.5f, ambientCorrect);
				aSecondColor = eveningSky.GetPixelBilinear (0.5f, ambientCorrect);
				aLerpedColor = Color.Lerp (aMainColor, aSecondColor, blendFactor);
			}
		}
		else if (time < 1) {
			// Falls from 1 at 0.75 to 0 at 1, ending on the night sky that the first quarter
			// starts from.
			blendFactor = 1 - (time - 0.75f) * 4;
			sr.material.SetFloat ("_Blend", blendFactor);

			sr.material.SetTexture ("_MainTex", nightSky);
			sr.material.SetTexture ("_Texture2", eveningSky);

			if (useSkyForEffects) {
				mainColor = nightSky.GetPixelBilinear (0.5f, pixelCorrect);
				secondColor = eveningSky.GetPixelBilinear (0.5f, pixelCorrect);
				lerpedColor = Color.Lerp (mainColor, secondColor, blendFactor);

				aMainColor = nightSky.GetPixelBilinear (0.5f, ambientCorrect);
				aSecondColor = eveningSky.GetPixelBilinear (0.5f, ambientCorrect);
				aLerpedColor = Color.Lerp (aMainColor, aSecondColor, blendFactor);
			}
		}

		// The sun gradient is read left to right with time, so its width spans one cycle.
		Color sunLerp = sunColorGradient.GetPixelBilinear (time, 0.5f);
		Color finalLerp = useSkyForEffects ? aLerpedColor : customAmbientLight.GetPixelBilinear (time, 0.5f);
		RenderSettings.ambientLight = finalLerp;
		RenderSettings.fogColor = useSkyForEffects ? lerpedColor : customFogColor.GetPixelBilinear (time, 0.5f);
		Color cloudsTint = useSkyForEffects ? sunLerp : customCloudsTint.GetPixelBilinear(time, 0.5f);
		// cloud starts at 0 and day at 1, so the first zero-alpha tint sets cloud to 1; further
		// matches that day do nothing.
		if (cloud < day && cloudsTint.a == 0) {
			cloud = day;	
		}

		sunDirectLight.GetComponent<Light> ().color = sunLerp;
		// Each light is switched off while its billboard sits below the sky centre height.
		sunDirectLight.GetComponent<Light> ().enabled =
			sunBillboard.position.y > clearSkyMesh.position.y;
		moonDirectLight.GetComponent<Light> ().enabled =
			moonBillboard.position.y > clearSkyMesh.position.y;

		// The check skips the tint when no terrain is active.
		if (affectTerrain && Terrain.activeTerrain) {
			Terrain.activeTerrain.terrainData.wavingGrassTint = finalLerp;
		}
	}

	void Update () {
		if (!started)
			return;

		// At multiplair 1 and dayInterval 1800, a 1/60 second frame adds about 0.0000093.
		time += Time.deltaTime / dayInterval * multiplair;
		if (time > 1) {
			// Resets to exactly 0 rather than subtracting 1, and counts a new day.
			time = 0;
			day++;
		}
		// The same fraction of the cycle in degrees, so the lights turn 360 degrees per unit of
		// time and stay in step with the sky blend.
		float delta = Time.deltaTime / dayInterval * 360f * multiplair;

		sunDirectLight.Rotate (Vector3.right * delta);
		moonDirectLight.Rotate (Vector3.right * delta);

		cloudsMesh.Rotate (0, cloudsSpeed * Time.deltaTime, 0);
		float blendFactor = time;
	
		if (time < 0.25) {
			// Both light objects need an AudioSource. Volumes move a quarter per second, so a full
			// fade takes 4 seconds; in the two night quarters the moon sound rises and the sun
			// sound falls, and the middle quarters reverse this.
			sunDirectLight.GetComponent <AudioSource>().volume = Mathf.MoveTowards (sunDirectLight.GetComponent <AudioSource>().volume, 0, Time.deltaTime / 4f);
			moonDirectLight.GetComponent <AudioSource>().volume = Mathf.MoveTowards (moonDirectLight.GetComponent <AudioSource>().volume, 1, Time.deltaTime / 4f);
			night = true;
			// Per-quarter targets are 0.25, 0.75, 1 and 0.5, approached at 1/15 per second; easing
			// from 0.75 down to 0.25 takes 7.5 seconds.
			multiplair = Mathf.MoveTowards (multiplair, 0.25f, Time.deltaTime/15);
			blendFactor = time * 4;
			sr.material.SetFloat ("_Blend", blendFactor);
			sr.material.SetTexture ("_MainTex", nightSky);
			sr.material.SetTexture ("_Texture2", morningSky);
			if (useSkyForEffects) {
				mainColor = nightSky.GetPixelBilinear (0.5f, pixelCorrect);
				secondColor = morningSky.GetPixelBilinear (0.5f, pixelCorrect);
				lerpedColor = Color.Lerp (mainColor, secondColor, blendFactor);

				aMainColor = nightSky.GetPixelBilinear (0.5f, ambientCorrect);
				aSecondColor = morningSky.GetPixelBilinear (0.5f, ambientCorrect);
				aLerpedColor = Color.Lerp (aMainColor, aSecondColor, blendFactor);
			}
		}
		else if (time < 0.5) {
			sunDirectLight.GetComponent <AudioSource>().volume = Mathf.MoveTowards (sunDirectLight.GetComponent <AudioSource>().volume, 1, Time.deltaTime / 4f);
			moonDirectLight.GetComponent <AudioSource>().volume = Mathf.MoveTowards (moonDirectLight.GetComponent <AudioSource>().volume, 0, Time.deltaTime / 4f);
			night = false;
			multiplair = Mathf.MoveTowards (multiplair, 0.75f, Time.deltaTime/15);
			blendFactor = 1 - (time - 0.25f) * 4;
			sr.material.SetFloat ("_Blend", blendFactor);
			sr.material.SetTexture ("_MainTex", afternoonSky);
			sr.material.SetTexture ("_Texture2", morningSky);

			if (useSkyForEffects) {
				mainColor = afternoonSky.GetPixelBilinear (0.5f, pixelCorrect);
				secondColor = morningSky.GetPixelBilinear (0.5f, pixelCorrect);
				lerpedColor = Color.Lerp (mainColor, secondColor, blendFactor);

				aMainColor = afternoonSky.GetPixelBilinear (0.5f, ambientCorrect);
				aSecondColor = morningSky.GetPixelBilinear (0.5f, ambientCorrect);
				aLerpedColor = Color.Lerp (aMainColor, aSecondColor, blendFactor);
			}
		}
		else if (time < 0.75) {
			sunDirectLight.GetComponent <AudioSource>().volume = Mathf.MoveTowards (sunDirectLight.GetComponent <AudioSource>().volume, 1, Time.deltaTime / 4f);
			moonDirectLight.GetComponent <AudioSource>().volume = Mathf.MoveTowards (moonDirectLight.GetComponent <AudioSource>().volume, 0, Time.deltaTime / 4f);
			// night turns true again from time 0.6, partway through the afternoon-to-evening
			// blend.
			if (time < 0.6f) {
				night = false;
			} else {
				night = true;
			}
			multiplair = Mathf.MoveTowards (multiplair, 1f, Time.deltaTime/15f);
			blendFactor = (time - 0.5f) * 4;
			sr.material.SetFloat ("_Blend", blendFactor);

			sr.material.SetTexture ("_MainTex", afternoonSky);
			sr.material.SetTexture ("_Texture2", eveningSky);
			if (useSkyForEffects) {
				mainColor = afternoonSky.GetPixelBilinear (0.5f, pixelCorrect);
				secondColor = eveningSky.GetPixelBilinear (0.5f, pixelCorrect);
				lerpedColor = Color.Lerp (mainColor, secondColor, blendFactor);

				aMainColor = afternoonSky.GetPixelBilinear (0.5f, ambientCorrect);
				aSecondColor = eveningSky.GetPixelBilinear (0.5f, ambientCorrect);
				aLerpedColor = Color.Lerp (aMainColor, aSecondColor, blendFactor);
			}
		}
		else if (time < 1) {
			sunDirectLight.GetComponent <AudioSource>().volume = Mathf.MoveTowards (sunDirectLight.GetComponent <AudioSource>().volume, 0, Time.deltaTime / 4f);
			moonDirectLight.GetComponent <AudioSource>().volume = Mathf.MoveTowards (moonDirectLight.GetComponent <AudioSource>().volume, 1, Time.deltaTime / 4f);
			night = true;
			multiplair = Mathf.MoveTowards (multiplair, 0.5f, Time.deltaTime/15);
			blendFactor = 1 - (time - 0.75f) * 4;
			sr.material.SetFloat ("_Blend", blendFactor);
			sr.material.SetTexture ("_MainTex", nightSky);
			sr.material.SetTexture ("_Texture2", eveningSky);

			if (useSkyForEffects) {
				mainColor = nightSky.GetPixelBilinear (0.5f, pixelCorrect);
				secondColor = eveningSky.GetPixelBilinear (0.5f, pixelCorrect);
				lerpedColor = Color.Lerp (mainColor, secondColor, blendFactor);

				aMainColor = nightSky.GetPixelBilinear (0.5f, ambientCorrect);
				aSecondColor = eveningSky.GetPixelBilinear (0.5f, ambientCorrect);
				aLerpedColor = Color.Lerp (aMainColor, aSecondColor, blendFactor);
			}
		}

		// With fogAdder 0, multiplair 1 puts fog from 4 to 50 units and multiplair 0.25 from 1 to
		// 12.5, so slower phases bring fog closer.
		RenderSettings.fogEndDistance = 50 * multiplair + fogAdder;
		RenderSettings.fogStartDistance = 40*multiplair/10 + fogAdder;
		Color sunLerp = sunColorGradient.GetPixelBilinear (time, 0.5f);
		Color finalLerp = useSkyForEffects ? aLerpedColor : customAmbientLight.GetPixelBilinear (time, 0.5f);
		RenderSettings.ambientLight = finalLerp;
		RenderSettings.fogColor = useSkyForEffects ? lerpedColor : customFogColor.GetPixelBilinear (time, 0.5f);
		Color cloudsTint = useSkyForEffects ? sunLerp : customCloudsTint.GetPixelBilinear(time, 0.5f);
		if (cloud < day && cloudsTint.a == 0) {
			cloud = day;	
		}

		sunDirectLight.GetComponent<Light> ().color = sunLerp;
		sunDirectLight.GetComponent<Light> ().enabled =
			sunBillboard.position.y > clearSkyMesh.position.y;
		moonDirectLight.GetComponent<Light> ().enabled =
			moonBillboard.position.y > clearSkyMesh.position.y;

		// When fog is added and the moon light is on, its colour eases toward flareMoonColor and
		// its intensity follows fogAdder directly: fogAdder 20 gives 0.7.
		if (moonDirectLight.GetComponent<Light> ().enabled && fogAdder > 0) {
			moonDirectLight.GetComponent<Light> ().color = Color.Lerp (moonDirectLight.GetComponent<Light> ().color, flareMoonColor, Time.deltaTime);
			moonDirectLight.GetComponent<Light> ().intensity = fogAdder / 40 + 0.2f;
		} else {
			// Otherwise the colour drifts back to white at a third of the frame time, and
			// intensity moves toward 0.2 by 0.1 per second.
			moonDirectLight.GetComponent<Light> ().color = Color.Lerp (moonDirectLight.GetComponent<Light> ().color, Color.white, Time.deltaTime/3);
			moonDirectLight.GetComponent<Light> ().intensity = Mathf.MoveTowards (moonDirectLight.GetComponent<Light> ().intensity, 0.2f, Time.deltaTime / 10);
		}

		// Grass takes the same colour applied as ambient light.
		if (affectTerrain && Terrain.activeTerrain) {
			Terrain.activeTerrain.terrainData.wavingGrassTint = finalLerp;
		}
	}
}
