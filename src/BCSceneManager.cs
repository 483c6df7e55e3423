using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class BCSceneManager : Day7SDK.Singleton<BCSceneManager>
{
	public enum ACTION
	{
		ACTION_PUSH,
		ACTION_REPLACE,
		ACTION_POP,
	}

	public event System.Action<string> SceneChageStart;
	public event System.Action<string> SceneChageEnd;

	// Scene names over the boot scene, which stays loaded.
	List<string> mScenes = new List<string>();

	void Update()
	{
		if (!Input.GetKeyDown(KeyCode.Escape) || mScenes.Count == 0)
			return;

		string top = mScenes[mScenes.Count - 1];
		foreach (BCScene scene in FindObjectsOfType<BCScene>())
		{
			if (scene.gameObject.scene.name == top)
			{
				scene.BackPressed();
				break;
			}
		}
	}

	public void Action(ACTION action, string sceneName, object data = null)
	{
		StartCoroutine(Change(action, sceneName));
	}

	// Runs on the next frame, so the caller's scene finishes its call before it is unloaded.
	IEnumerator Change(ACTION action, string sceneName)
	{
		yield return null;

		if (action == ACTION.ACTION_POP && mScenes.Count > 1)
			sceneName = mScenes[mScenes.Count - 2];

		if (SceneChageStart != null)
			SceneChageStart(sceneName);

		if (mScenes.Count > 0)
		{
			SceneManager.UnloadSceneAsync(mScenes[mScenes.Count - 1]);
			if (action != ACTION.ACTION_PUSH)
				mScenes.RemoveAt(mScenes.Count - 1);
		}

		if (action != ACTION.ACTION_POP || mScenes.Count == 0)
			mScenes.Add(sceneName);

		SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);

		if (SceneChageEnd != null)
			SceneChageEnd(sceneName);
	}
}
