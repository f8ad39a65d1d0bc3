/*
 * Thin wrapper that loads a scene by name, replacing the current one.
 */
using UnityEngine.SceneManagement;

// 场景管理
public class SceneMgr
{
    public void LoadNextScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
