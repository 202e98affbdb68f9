using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// Holds the player's characters, currencies, highscore and settings, saved through CloudManager,
/// and loads the background of the selected character.
/// </summary>
public class GameManager : Manager
{
    public enum Background
    {
        Default,
        Ocean
    }

    [Serializable]
    public class Character
    {
        public string id;
        public string name;
        // Path under Resources/Characters of the character prefab.
        public string asset;
        public Background background;
        // Set in the scene for the characters owned from the start.
        public bool isUnlocked;
    }

    [Serializable]
    public class RenderInfo
    {
        public Player player;
        public BloomOptimized bloom;
        public Camera backgroundCamera;
    }

    public static GameManager Instance { get; private set; }

    public List<Character> characters = new List<Character>();
    public RenderInfo renderInfo;

    private string selectedCharacterId;
    private Character sharedCharacter;
    private int coins;
    private int diamonds;
    private int highscore;
    private bool m_audioMuted;
    private bool m_musicMuted;
    private bool m_conserveEnergy;
    private bool m_disableBloom;
    private Background currentBackground;
    private GameObject backgroundInstance;
    private bool isLoadingBackground;

    public bool audioMuted
    {
        get { return m_audioMuted; }
        set
        {
            m_audioMuted = CloudManager.Instance.Save(value, "game=audioMuted", true);
            MasterAudio.MixerMuted = m_audioMuted;
        }
    }

    public bool musicMuted
    {
        get { return m_musicMuted; }
        set
        {
            m_musicMuted = CloudManager.Instance.Save(value, "game=musicMuted", true);
            MasterAudio.PlaylistsMuted = m_musicMuted;
        }
    }

    /// <summary>
    /// Power saving halves the frame rate to 30.
    /// </summary>
    public bool conserveEnergy
    {
        get { return m_conserveEnergy; }
        set
        {
            m_conserveEnergy = CloudManager.Instance.Save(value, "game=conserveEnergy", true);
            Application.targetFrameRate = m_conserveEnergy ? 30 : 60;
        }
    }

    public bool disableBloom
    {
        get { return m_disableBloom; }
        set
        {
            m_disableBloom = CloudManager.Instance.Save(value, "game=disableBloom", true);
            renderInfo.bloom.bloomDisabled = m_disableBloom;
        }
    }

    public override void Initialize()
    {
        Instance = this;

        LoadCharacters(true);
        selectedCharacterId = CloudManager.Instance.LoadString("game=selectedCharacter", true);
        // A first session has nothing saved and starts with the first character, as does a
        // session after a trial whose character is still locked.
        Character savedCharacter = GetCharacter(selectedCharacterId);
        if (savedCharacter == null || !savedCharacter.isUnlocked)
        {
            selectedCharacterId = characters[0].id;
        }
        coins = CloudManager.Instance.LoadInt("game=coins", true);
        diamonds = CloudManager.Instance.LoadInt("game=diamonds", true);
        highscore = CloudManager.Instance.LoadInt("game=highscore", true);

        // Assigning through the properties applies each setting as well.
        audioMuted = CloudManager.Instance.LoadBool("game=audioMuted", true);
        musicMuted = CloudManager.Instance.LoadBool("game=musicMuted", true);
        conserveEnergy = CloudManager.Instance.LoadBool("game=conserveEnergy", true);
        disableBloom = CloudManager.Instance.LoadBool("game=disableBloom", true);
    }

    public override void Startup()
    {
        StartCoroutine(LoadBackground(GetSelectedCharacter(false).background));
    }

    /// <summary>
    /// Characters unlocked in the scene stay unlocked; the others take their saved state.
    /// </summary>
    private void LoadCharacters(bool syncFromCloud)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].isUnlocked = characters[i].isUnlocked || CloudManager.Instance.LoadBool("game=unlocked_" + characters[i].id, syncFromCloud);
        }
    }

    public Character GetCharacter(string id)
    {
        return characters.Find(c => c.id == id);
    }

    /// <summary>
    /// syncFromCloud reads the saved selection again instead of the one held in memory.
    /// </summary>
    public Character GetSelectedCharacter(bool syncFromCloud)
    {
        if (syncFromCloud)
        {
            string savedId = CloudManager.Instance.LoadString("game=selectedCharacter", true);
            if (GetCharacter(savedId) != null)
            {
                selectedCharacterId = savedId;
            }
        }
        return GetCharacter(selectedCharacterId);
    }

    /// <summary>
    /// Selects and saves the character, tells the listeners of "Game Event", and loads its
    /// background when it differs from the current one.
    /// </summary>
    public void SelectCharacter(string id, bool syncToCloud)
    {
        selectedCharacterId = CloudManager.Instance.Save(id, "game=selectedCharacter", syncToCloud);
        Messenger.Broadcast<GameEvent>("Game Event", GameEvent.CHARACTER_CHANGE);
        Background background = GetCharacter(id).background;
        if (background != currentBackground)
        {
            StartCoroutine(LoadBackground(background));
        }
    }

    /// <summary>
    /// The unlocked character becomes the one the share popup shows.
    /// </summary>
    public void UnlockCharacter(string id, bool syncToCloud)
    {
        Character character = GetCharacter(id);
        character.isUnlocked = CloudManager.Instance.Save(true, "game=unlocked_" + id, syncToCloud);
        sharedCharacter = character;
    }

    /// <summary>
    /// The character unlocked last this session, or the selected one when none was.
    /// </summary>
    public Character GetSharedCharacter()
    {
        if (sharedCharacter != null)
        {
            return sharedCharacter;
        }
        return GetSelectedCharacter(false);
    }

    public int GetCharacterCount(bool syncFromCloud)
    {
        if (syncFromCloud)
        {
            LoadCharacters(true);
        }
        return characters.Count;
    }

    public int GetCharactersUnlockedCount()
    {
        return characters.FindAll(c => c.isUnlocked).Count;
    }

    public int CharactersLeftToUnlock(bool syncFromCloud)
    {
        return GetCharacterCount(syncFromCloud) - GetCharactersUnlockedCount();
    }

    public bool AnyCharactersLeftToUnlock(bool syncFromCloud)
    {
        return CharactersLeftToUnlock(syncFromCloud) > 0;
    }

    /// <summary>
    /// Up to amount different locked characters in random order; fewer when fewer are locked.
    /// </summary>
    public List<Character> GetRandomLockedCharacters(int amount)
    {
        List<Character> locked = characters.FindAll(c => !c.isUnlocked);
        List<Character> picked = new List<Character>(amount);
        while (picked.Count < amount && locked.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, locked.Count);
            picked.Add(locked[index]);
            locked.RemoveAt(index);
        }
        return picked;
    }

    public int GetCoins()
    {
        return coins;
    }

    public void ChangeCoins(int amount, bool syncToCloud)
    {
        coins = CloudManager.Instance.Save(coins + amount, "game=coins", syncToCloud);
    }

    /// <summary>
    /// Returns false and changes nothing when the change would leave fewer than 0 diamonds.
    /// </summary>
    public bool ChangeDiamonds(int amount, bool syncToCloud)
    {
        if (diamonds + amount < 0)
        {
            return false;
        }
        diamonds = CloudManager.Instance.Save(diamonds + amount, "game=diamonds", syncToCloud);
        return true;
    }

    public int GetHighscore()
    {
        return highscore;
    }

    public void SetHighscore(int score, bool syncToCloud)
    {
        highscore = CloudManager.Instance.Save(score, "game=highscore", syncToCloud);
    }

    /// <summary>
    /// Ads mute everything while they show; unmuting returns to the player's own settings.
    /// </summary>
    public void TemporarySetSoundMute(bool mute)
    {
        MasterAudio.MixerMuted = mute || audioMuted;
        MasterAudio.PlaylistsMuted = mute || musicMuted;
    }

    /// <summary>
    /// Invites go out through Facebook, which needs a signed-in player.
    /// </summary>
    public bool IsAnyInviteServiceAvailable()
    {
        return FacebookManager.Instance.IsLoggedIn();
    }

    public Background GetCurrentBackground()
    {
        return currentBackground;
    }

    public bool IsLoadingBackground()
    {
        return isLoadingBackground;
    }

    /// <summary>
    /// Swaps the background prefab from Resources/Backgrounds a frame later; the player waits
    /// while the flag is set.
    /// </summary>
    private IEnumerator LoadBackground(Background background)
    {
        isLoadingBackground = true;
        yield return null;
        if (backgroundInstance)
        {
            Destroy(backgroundInstance);
        }
        backgroundInstance = Instantiate(Resources.Load("Backgrounds/" + background, typeof(GameObject))) as GameObject;
        currentBackground = background;
        isLoadingBackground = false;
    }
}
