/*
 * Loads scenes by name or build index through SceneManager, offering both static and instance
 * methods, and reports the active scene's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    static	public void	SLoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    static public void SLoadScene(int index)
    {
        SceneManager.LoadScene(index);
    }

    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
    
    public void LoadScene(int index)
    {
        SceneManager.LoadScene(index);
    }

    /// <summary>
    /// Returns only the scene's name, not the Scene itself.
    /// </summary>
    public static string GetActiveScene()
    {
        return SceneManager.GetActiveScene().name;
    }

}
