using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene loading steps run as coroutines by the menus.
/// </summary>
public class SceneLoadingHelper {
    public IEnumerator RestartScene() {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        yield break;
    }
}
