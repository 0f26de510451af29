/*
 * Loads scenes by build index and switches graphics quality level when other code calls it.
 */
using UnityEngine;

public class SceneSwitch : MonoBehaviour
{

void Start () {

}

void Update () {

}

public void SwitchScene(int scene)
{ 
	UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
}

public void ChangeQuality(int q)
{
// Passing true also applies expensive changes such as anti-aliasing right away.
QualitySettings.SetQualityLevel(q, true);
}
}
