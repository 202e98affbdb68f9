/*
 * Offers up to three locked characters to try from the main screen. Setup keeps the same random
 * pick for the whole session, dropping only characters unlocked since. It draws a fresh pick of
 * three when the session count changes or the list is empty, and hides the panel when none are
 * left. For each pick it releases any model held from before and requests the character asset from
 * ResourceManager. CharacterLoaded then matches the loaded object to its slot by parent transform
 * and moves it onto the UI layer, and tapping a slot passes that character's id to the main
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;

using Noodle;

public class Menu_MainScreen_Alternative_TestCharacter : Menu_MainScreen_Alternative
{
    [System.Serializable]
    public class TestCharacter
    {
        public GameObject root;

        [HideInInspector]
        public GameObject characterInstance;
        [HideInInspector]
        public GameManager.Character character;
        [HideInInspector]
        public ResourceManager.ResourceObject characterResource;
    }

    public Menu_MainScreen mainScreen;
    public List<TestCharacter> testCharacters;
    int lastSessionCount;

    List<GameManager.Character> characters = new List<GameManager.Character>(3);

    public override void Setup()
    {
        int currentSessionCount = MonetizationManager.Instance.sessionCount;
        if (lastSessionCount != currentSessionCount || characters.Count == 0)
        {
            lastSessionCount = currentSessionCount;
            characters = GameManager.Instance.GetRandomLockedCharacters(3);
        }
        else
        {
            // Walks backward so that RemoveAt does not shift entries that are still to be checked.
            for (int i = characters.Count - 1; i >= 0; i--)
            {
                if (GameManager.Instance.GetCharacter(characters[i].id).isUnlocked)
                {
                    characters.RemoveAt(i);
                }
            }
        }

        if (characters.Count == 0)
        {
            gameObject.SetActive(false);
        }

        for (int i = 0; i < testCharacters.Count; i++)
        {
            // Models from the previous Setup go back to ResourceManager before new ones are
            // requested.
            if (testCharacters[i].characterInstance != null)
            {
                ResourceManager.Instance.ResetResource(testCharacters[i].characterResource, false);
                testCharacters[i].characterResource = null;
            }
        }

        // Loops over exactly three slots and indexes testCharacters directly, so the inspector
        // list needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            if (i < characters.Count)
            {
                testCharacters[i].root.SetActive(true);
                testCharacters[i].character = characters[i];
                // The slot root is passed as the parent so that CharacterLoaded can find which
                // slot the result belongs to.
                ResourceManager.Instance.GetResource("Characters/" + characters[i].asset, testCharacters[i].root.transform, 280f, Vector3.zero, true, CharacterLoaded);
            }
            else
            {
                testCharacters[i].root.SetActive(false);
            }
        }
    }

    public void CharacterLoaded(ResourceManager.ResourceObject loadedCharacter)
    {
        int characterIndex = 0;
        for (int i = 0; i < testCharacters.Count; i++)
        {
            // The loaded object carries no slot index, so the slot is found by the parent given at
            // request time.
            if (testCharacters[i].root.transform == loadedCharacter.parent)
            {
                characterIndex = i;
                break;
            }
        }

        testCharacters[characterIndex].characterResource = loadedCharacter;
        testCharacters[characterIndex].characterInstance = loadedCharacter.resource;
        // Both the Character component and every child object are switched to the UI layer.
        testCharacters[characterIndex].characterInstance.GetComponent<Character>().SetToUILayer("UI");
        testCharacters[characterIndex].characterInstance.SetLayerRecursively("UI");
    }

    public void OnClickCharacter(GameObject characterRoot)
    {
        for (int i = 0; i < testCharacters.Count; i++)
        {
            if (characterRoot == testCharacters[i].root)
            {
                mainScreen.TestCharacter(testCharacters[i].character.id);
                return;
            }
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < testCharacters.Count; i++)
        {
            if (testCharacters[i].characterInstance != null)
            {
                ResourceManager.Instance.ResetResource(testCharacters[i].characterResource, false);
                testCharacters[i].characterResource = null;
            }
        }
    }
}
