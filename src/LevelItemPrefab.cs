/*
 * Fills in one entry of the level list and makes a click on it start that level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelItemPrefab : MonoBehaviour {


    public Text[] levelNumberTexts;
    public GameObject[] stars;
  

    public void UpdateInfo(int indexLevel, Transform container)
    {
        for (int i = 0; i < levelNumberTexts.Length; i++)
        {
            levelNumberTexts[i].text = "Lvl. " + indexLevel;
        }

        var countStars = LevelManager.GetCountStars(indexLevel);
        // Turns on as many stars as were saved for this level, so saved counts must not exceed the
        // stars array.
        for (int i = 0; i < countStars; i++)
        {
            stars[i].SetActive(true);
        }

        // The listener captures indexLevel, saves it as the selected level, then has
        // GameplayManager load it.
        GetComponent<Button>().onClick.AddListener
        (
            () =>
            {

                DOTween.Restart("SelectLevelScrollOut",true);


                PlayerPrefsX.SetInt("selectedLevel", indexLevel);
                Singleton<GameplayManager>.Instance.InitLevel();
            }
        );

        // false keeps the prefab's local layout values instead of its world position.
        this.transform.SetParent(container,false);
    }

	
	
}
