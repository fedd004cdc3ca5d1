/*
 * Scene-wide singleton holding the prefabs of selectable character shapes in a free list and a
 * paid list. Awake stores the instance, and lookups map a character id plus paid flag to a prefab
 * or its icon sprite; id 0 in the free list means noneIcon.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shapes : MonoBehaviour
{
    public List<GameObject> specialShapes;
	public List<GameObject> specialShapesPaid;
    public GameObject noneIcon;

    void Awake()
    {
        instance = this;
    }

    public GameObject GetRandomSpecialShape()
    {
		
		if (Random.value < 0.5f)
		{
			// The integer Random.Range starts at 1 and excludes Count, so the first free entry is
			// never picked, while every paid entry can be.
			return specialShapes[Random.Range(1, specialShapes.Count)];
		}
		else
		{
			return specialShapesPaid[Random.Range(0, specialShapesPaid.Count)];
		}
    }

    public GameObject GetCurrentShape ()
    {
        int currentId = GameData.GetInstance().GetCurrentCharacterID();
		bool paid = GameData.GetInstance().IsPaidCharacter();
        if (currentId == 0 && !paid)
        {
            return noneIcon;
        }

        if (paid)
        {
            return specialShapesPaid[currentId];
        }
        return specialShapes[currentId];
    }

    public Sprite GetIconSpriteOfShape(int number, bool paid)
    {
        if (number == 0 && !paid)
        {
            return noneIcon.GetComponentInChildren<SpriteRenderer>().sprite;
        }

        if (paid)
        {
            return specialShapesPaid[number].GetComponentInChildren<SpriteRenderer>().sprite;
        }
        return specialShapes[number].GetComponentInChildren<SpriteRenderer>().sprite;
    }

    #region static

    /// <summary>
    /// Set in Awake; GetInstantce returns null before any Shapes has woken.
    /// </summary>
    private static Shapes instance;

    public static Shapes GetInstantce()
    {
        return instance;
    }
    #endregion
}
