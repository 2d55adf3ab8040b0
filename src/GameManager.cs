/*
 * Owns global pause, time scale and scene loading, running its coroutines on
 * CoroutineHandler.Instance. Pause stores the pre-pause scale in timeScaleBefore, and Resume
 * restores it at once or ramps back to it. Bullet time lerps Time.timeScale and keeps
 * fixedDeltaTime proportional to it. The frame enumerators call back each frame with elapsed time;
 * most of them use a delta that is zero while paused, so they freeze during a pause. Every level
 * load resets the time state through SetDefault.
 */
using UnityEngine;
using System.Collections;
using System;

public static class GameManager
{
	/// <summary>
	/// s_isLoadingLevel is true from a LoadLevel call until the loading callback given to
	/// LoadingGUI runs.
	/// </summary>
	public static bool isPaused = false, s_isLoadingLevel;
	/// <summary>
	/// timeScaleBefore is the scale that Resume returns to.
	/// </summary>
	public static float pausedTimeScale, timeScaleBefore = 1;
	public static string NextScene;
	public static int NextSceneID;
	private static IEnumerator bulletTimeEnumerator, frameEnumerator, scaledframeEnumerator, backwardFrameEnumerator, resumeEnumerator;
	
	public static event Action OnPause = delegate { };
	public static event Action OnResume = delegate { };
	public static Action OnLevelLoadStarted = delegate { };
	
	#region Impl
	/// <summary>
	/// The handler is removed before it is added, so repeated initialisation never registers it
	/// twice.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void Init()
	{
		CoroutineHandler.OnLevelWasLoadedEvent -= OnLevelWasLoaded;
		CoroutineHandler.OnLevelWasLoadedEvent += OnLevelWasLoaded;
		pausedTimeScale = 1;
	}
	
	public static bool isLoadingLevel { get { return s_isLoadingLevel; } }
	
	public static float RealUnscaledDeltaTime
	{
		get
		{
			// Returning zero while paused stops any loop that sums this delta from advancing.
			if(isPaused)
			{
				return 0.0f;
			}
			else
			{
				return Time.unscaledDeltaTime;
			}
		}
	}
	
	#endregion
	
	#region TimeScale Control
	
	public static void Pause()
	{
		if(isPaused)
			return;

		isPaused = true;
		// If a resume ramp is still running, Time.timeScale holds a partial ramp value. The
		// earlier timeScaleBefore is kept instead of being overwritten by it.
		if(resumeEnumerator != null)
		{
			CoroutineHandler.Instance.StopCoroutine(resumeEnumerator);
			resumeEnumerator = null;
		}
		else
		{
			timeScaleBefore = Time.timeScale;
		}
		pausedTimeScale = 0.0f;
		Time.timeScale = 0.0f;
		OnPause();
	}
	
	private static float ConvertTimeScaleToFixeDeltaTime()
	{
		// This keeps 50 physics steps per scaled second: a scale of 1 gives 0.02, and 0.5 gives
		// 0.01.
		return Time.timeScale / 50.0f;
	}
	
	public static void Resume(float? time = null)
	{
		if(!isPaused)
			return;

		if(time.HasValue)
		{
			// Whether bullet time is running is captured once, when Resume is called, not
			// rechecked on each frame.
			bool isBulletTiming = bulletTimeEnumerator != null;
			// The ramp goes from 0 up to timeScaleBefore over the given seconds.
			resumeEnumerator = FrameEnumeratorImpl(time.Value, delegate(float obj) 
			                {
				// The ramp is linear. With timeScaleBefore 1 and time 2, at 1 second the scale is
				// 0.5.
				Time.timeScale = timeScaleBefore * obj / time.Value;
				if(isBulletTiming)
				{
					pausedTimeScale = 1;
				}
				else
				{
					pausedTimeScale = Time.timeScale;
				}
				Time.fixedDeltaTime = ConvertTimeScaleToFixeDeltaTime();
				if(obj >= time.Value)
				{
					// The field is cleared when the ramp finishes, so a later Pause records the
					// current scale again.
					resumeEnumerator = null;
				}
			});
			CoroutineHandler.Instance.StartCoroutine(resumeEnumerator);
		}
		else
		{
			Time.timeScale = timeScaleBefore;
			pausedTimeScale = timeScaleBefore;
		}
		// isPaused is still true when the coroutine takes its first step, so that step adds a zero
		// delta and sets the scale to 0. The ramp starts advancing on later frames.
		isPaused = false;
		OnResume();
	}
	
	public static void SetDefault()
	{
		isPaused = false;
		Time.timeScale = 1.0f;
		timeScaleBefore = 1;
		pausedTimeScale = 1;
	}
	
	#endregion
	
	#region Level Loading
	
	/// <summary>
	/// OnLevelLoadStarted fires as soon as the coroutine is started, before the wait and the
	/// optional action run.
	/// </summary>
	public static void LoadLevel(int id, float waitTime = 0.0f, string LevelName = "Loading", Action action = null)
	{
		s_isLoadingLevel = true;
		CoroutineHandler.Instance.StartCoroutine(LoadLevelEnumerator(id, waitTime, LevelName, action));
		OnLevelLoadStarted();
	}
	
	public static void LoadLevel(string name, float waitTime = 0.0f, string LevelName = "Loading", Action action = null)
	{
		s_isLoadingLevel = true;
		CoroutineHandler.Instance.StartCoroutine(LoadLevelEnumerator(name, waitTime, LevelName, action));
		OnLevelLoadStarted();
	}
	
	public static void LoadLevelImmediately(string name)
	{
		// Caches are cleared and storage is saved before the scene switch. Assets are unloaded and
		// memory is collected after it. The loading flag is never set on this path.
		TileMapPool.ClearCaches();
		AudioManager.ClearCaches();
		StorageManager.SaveAll();
		Application.LoadLevel(name);
		AssetBundles.UnloadAssets();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	public static void LoadLevelImmediately(int id)
	{
		TileMapPool.ClearCaches();
		AudioManager.ClearCaches();
		StorageManager.SaveAll();
		Application.LoadLevel(id);
		AssetBundles.UnloadAssets();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	public static void ReloadLevel()
	{
		LoadLevel(Application.loadedLevel);
	}
	
	/// <summary>
	/// Only one target is set: NextSceneID is -1 here, and the int overload sets NextScene to null.
	/// The flag is cleared inside the LoadingGUI callback, not when this coroutine ends.
	/// </summary>
	public static IEnumerator LoadLevelEnumerator(string name, float waitTime, string LevelName, Action action)
	{
		yield return CoroutineHandler.WaitForSeconds(waitTime, true);
		if(action != null)
			action();
		
		NextSceneID = -1;
		NextScene = name;
		LoadingGUI.Instance.StartLoadingMethod(delegate
        {
			TileMapPool.ClearCaches();
			AudioManager.ClearCaches();
			Resources.UnloadUnusedAssets();
			AssetBundles.UnloadAssets();
			s_isLoadingLevel = false;
			GC.Collect();
		});
	}
	
	public static IEnumerator LoadLevelEnumerator(int id, float waitTime, string LevelName, Action action)
	{
		yield return CoroutineHandler.WaitForSeconds(waitTime, true);
		if(action != null)
			action();
		
		NextScene = null;
		NextSceneID = id;
		LoadingGUI.Instance.StartLoadingMethod(delegate 
		{
			TileMapPool.ClearCaches();
			AudioManager.ClearCaches();
			Resources.UnloadUnusedAssets();
			AssetBundles.UnloadAssets();
			s_isLoadingLevel = false;
			GC.Collect();
		});	
	}
	
	#endregion
	#region BulletTimes
	
	public static void BulletTime(float scale, float fadeDuration, Action<float> action = null, Action onFinish = null)
	{
		// Stopping the previous coroutine ensures that only one bullet time drives the scale at a
		// time. This overload passes -1, so the scale stays at the target after the fade.
		if(bulletTimeEnumerator != null)
			CoroutineHandler.Instance.StopCoroutine(bulletTimeEnumerator);
		
		bulletTimeEnumerator = BulletTimeEnumerator(scale, fadeDuration, -1, action, onFinish);
		CoroutineHandler.Instance.StartCoroutine(bulletTimeEnumerator);
	}
	
	public static void BulletTime(float scale, float fadeDuration, float duration, Action<float> action = null, Action onFinish = null)
	{
		if(bulletTimeEnumerator != null)
			CoroutineHandler.Instance.StopCoroutine(bulletTimeEnumerator);
		
		bulletTimeEnumerator = BulletTimeEnumerator(scale, fadeDuration, duration, action, onFinish);
		CoroutineHandler.Instance.StartCoroutine(bulletTimeEnumerator);
	}
	
	private static void SetTimeScale(float scale)
	{
		// While paused, the scale stays 0 even if bullet time is mid-fade.
		Time.timeScale = isPaused ? 0.0f : scale;
		Time.fixedDeltaTime = ConvertTimeScaleToFixeDeltaTime();
	}
	
	/// <summary>
	/// For example, with a start scale of 1, target 0.2, fade 0.5 and duration 2, waitDelay is 1.5.
	/// The scale fades down over 0.5 s and holds until the total elapsed time reaches 1.5 s. It
	/// then fades up to 1 over another 0.5 s. The action always receives the total elapsed time
	/// across all phases.
	/// </summary>
	private static IEnumerator BulletTimeEnumerator(float targetScale, float fadeDuration, float duration, Action<float> action = null, Action onFinish = null)
	{
		// Targets outside 0..1 are clamped, so bullet time can only slow time, never speed it up.
		targetScale = Mathf.Clamp01(targetScale);
		float t = Time.timeScale;
		// A duration shorter than the fade gives no hold phase.
		float waitDelay = Mathf.Max(0, duration - fadeDuration);
		float elapsedTime = 0.0f;
		
		while(elapsedTime < fadeDuration)
		{
			elapsedTime += RealUnscaledDeltaTime;
			float percentage = Mathf.Clamp01(elapsedTime / fadeDuration);
			
			SetTimeScale(Mathf.Lerp(t, targetScale, percentage));
			if(action != null)
				action(elapsedTime);
			
			yield return null;
		}
		
		SetTimeScale(targetScale);
		if(action != null)
			action(elapsedTime);
		
		// A negative duration, as in the first overload, skips the return to 1.
		if(duration >= 0)
		{
			float newScale = 1.0f;
			while(elapsedTime < waitDelay)
			{
				elapsedTime += RealUnscaledDeltaTime;
				if(action != null)
					action(elapsedTime);
				
				yield return null;
			}
			
			float currentTime = 0.0f;
			while(currentTime < fadeDuration)
			{
				currentTime += RealUnscaledDeltaTime;
				elapsedTime += RealUnscaledDeltaTime;
				
				float percentage = Mathf.Clamp01(currentTime / fadeDuration);
				
				SetTimeScale(Mathf.Lerp(targetScale, newScale, percentage));
				if(action != null)
					action(elapsedTime);
				
				yield return null;
			}
			
			SetTimeScale(newScale);
			if(action != null)
				action(elapsedTime);
		}
		
		if(onFinish != null)
			onFinish();
		
		bulletTimeEnumerator = null;
	}
	
	#endregion
	#region Frame Enumerators

	/// <summary>
	/// The last call inside the loop can exceed the duration, for example 1.01 for a duration of 1.
	/// A final call then always passes exactly the duration.
	/// </summary>
	public static void FrameEnumerator(float duration, Action<float> action = null)
	{
		frameEnumerator = FrameEnumeratorImpl(duration, action);
		CoroutineHandler.Instance.StartCoroutine(frameEnumerator);
	}
	
	public static IEnumerator FrameEnumeratorImpl(float duration, Action<float> action = null)
	{
		float t = 0;
		while(t < duration)
		{
			t += RealUnscaledDeltaTime;
			if(action != null)
				action(t);
			
			yield return null;
		}
		
		t = duration;
		if(action != null)
			action(t);
		
		frameEnumerator = null;
	}

	public static void ScaledFrameEnumerator (float duration, Action<float> action = null)
	{
		scaledframeEnumerator = ScaledFrameEnumeratorImpl (duration, action);
		CoroutineHandler.Instance.StartCoroutine (scaledframeEnumerator);
	}

	/// <summary>
	/// Time.deltaTime follows the time scale, so this timer slows in bullet time and stops when the
	/// scale is 0.
	/// </summary>
	public static IEnumerator ScaledFrameEnumeratorImpl (float duration, Action<float> action = null)
	{
        float t = 0;
        while (t < duration)
        {
            t += Time.deltaTime;
            if (action != null)
                action(t);

            yield return null;
        }

        t = duration;
        if (action != null)
            action(t);

        scaledframeEnumerator = null;
	}
	
	public static void BackwardFrameEnumerator(float duration, Action<float> action = null)
	{
		backwardFrameEnumerator = BackwardFrameEnumeratorImpl(duration, action);
		CoroutineHandler.Instance.StartCoroutine(backwardFrameEnumerator);
	}
	
	/// <summary>
	/// This counts down from the duration. The in-loop value can drop below 0 before the final call
	/// passes exactly 0.
	/// </summary>
	public static IEnumerator BackwardFrameEnumeratorImpl(float duration, Action<float> action = null)
	{
		float t = duration;
		while(t > 0)
		{
			t -= RealUnscaledDeltaTime;
			if(action != null)
				action(t);
			
			yield return null;
		}
		
		t = 0;
		if(action != null)
			action(t);
		
		backwardFrameEnumerator = null;
	}
	
	#endregion
	
	/// <summary>
	/// Runs after each level load, so a new scene starts unpaused at scale 1 even if the old scene
	/// was paused or in bullet time.
	/// </summary>
	private static void OnLevelWasLoaded()
	{
		SetDefault();
	}
}
