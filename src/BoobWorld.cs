using UnityEngine;


/// <summary>
/// Holds the chapter list and current progress; m_instance is set only after InitWorld, so code run
/// during InitWorld must not use it.
/// </summary>
public class BoobWorld : MonoBehaviour
{

    static public BoobWorld m_instance = null;

    private int m_NumChapters = 0;

    public BoobRescueChapter m_CurrentChapter = null;
    public BoobRescueLevel m_CurrentLevel = null;
    
    public int m_JumpToLevelIndex = -1;
    public int m_JumpToChapterIndex = -1;

    public bool m_LevelJustUnlocked = false;

    public BetterList<BoobRescueChapter> m_Chapters = new BetterList<BoobRescueChapter>();

    // Use this for initialization
    void Start() 
    {
        // InitWorld runs before the profile loads, so chapters exist when the saved state is
        // applied to them.
        InitWorld();
        m_instance = this;

        BoobRescuePlayer.GetPlayer().LoadPlayerProfile();
    }

    public bool IsConnectedToStore()
    {
        return PaymentSystem.IsConnected();
    }

    public void InitWorld()
    {        
        // Exactly ten chapters load from Resources "World/Chapter1" to "World/Chapter10"; a
        // missing prefab gives null and the next line throws.
        for (int i = 1; i <= 10; i++)
        {
            string fileName = ("World/Chapter" + i);

            GameObject chapter = Object.Instantiate(Resources.Load(fileName)) as GameObject;
            chapter.transform.parent = this.gameObject.transform;
            chapter.name = "Chapter" + i;

            BoobRescueChapter chapterComponent = chapter.GetComponent<BoobRescueChapter>();

            // Index indicated the position of current chapter in the whole story line.
            chapterComponent.Init(i);           
            
            m_Chapters.Add(chapterComponent);
        }
        m_NumChapters = m_Chapters.size;
        // Items come before boosts, and both are set up before the store.
        BoobRescueItem.Item().InitItems();
        BoobRescueItem.Item().InitBosts();
        
        InitalizeStore();
    }

    // Check if we have meet the requirement of unlocking the next Chapter
    // The requirement here is {either one}:
    //   1. we have passed the requirement# of stars(yellow ones).
    //   2. we have bought the requirement# of item.
    // WARNING: totalstarcount includes all stars you have collected, including gold stars that are greater than 3
    //          BUT at this point, it doesnt matter, because requirement unlock threshholds are < 3
    //
    // ALSO WARNING: this function only checks the first unlock requirement ATM
    //
    public void CheckChapterRequirementsAndCalculateUnlockableLevels()
    {
        int iNumStars = BoobRescuePlayer.GetPlayer().GetTotalStarCount();

        // Goes through m_instance, so calling this before Start has set it throws.
        BoobRescueChapter[] chapterArray = m_instance.GetComponentsInChildren<BoobRescueChapter>();
        foreach(BoobRescueChapter chapter in chapterArray)
        {
            // Chapters already unlocked or marked ready are skipped, so this only ever sets
            // m_ReadyToUnlock, never clears it.
            if (chapter.m_Unlocked || chapter.m_ReadyToUnlock)
            {
                continue;
            }

            bool bRequirementMet = true;

            if (iNumStars < chapter.m_RequiredStars)
            {
                bRequirementMet = false;
            }
            
            // Only the first required upgrade counts; both the star and item checks must pass for
            // the chapter to be ready.
            if (chapter.m_RequiredUpgrades.Count > 0 && 
                BoobRescuePlayer.GetPlayer().HasItem(chapter.m_RequiredUpgrades[0]) == false)
            {
                bRequirementMet = false;
            }
            
            if (bRequirementMet)
            {
                chapter.m_ReadyToUnlock = true;
            }            
        }    
    }

    // Dev Cheats for Testing
    public void UnlockAllLevels()
    {
        BoobRescueChapter[] chapterArray = gameObject.GetComponentsInChildren<BoobRescueChapter>();
        foreach(BoobRescueChapter chapter in chapterArray)
        {
            // UnlockChapter will save chapter unlocked state
            UnlockChapter(chapter);

            BoobRescueLevel[] childArray = chapter.gameObject.GetComponentsInChildren<BoobRescueLevel>();
            foreach(BoobRescueLevel level in childArray)
            {
                // Level unlocks are saved by the single profile save below, not per level.
                level.m_Unlocked = true;
            }
        }

        BoobRescuePlayer.GetPlayer().SavePlayerProfile();
    }

    public void InitalizeStore()
    {
        PaymentSystem.Init();
    }

    public int GetNumberOfChapters()
    {
        return m_NumChapters;
    }

    public BoobRescueChapter GetChapter(int iChapterNumber)
    {
        // Zero-based index; 0 to GetNumberOfChapters()-1 is valid.
        return m_Chapters[iChapterNumber];
    }

    public void UnlockChapter(BoobRescueChapter chapter)
    {
        chapter.m_Unlocked = true;    
        // Saves the profile on every unlock, so unlocking many chapters writes it many times.
        BoobRescuePlayer.GetPlayer().SavePlayerProfile();
    }

    public void UnlockNextLevel(BoobRescueLevel prevLevel)
    {
        int iNextLevelNum = prevLevel.m_Index + 1;

        // get all levels, check i next level num
        BoobRescueLevel[] levelArray = prevLevel.gameObject.transform.parent.gameObject.GetComponentsInChildren<BoobRescueLevel>();
        // Reset first, so the flag shows only this call's result; an already unlocked next level
        // leaves it false.
        m_LevelJustUnlocked = false;
        foreach(BoobRescueLevel level in levelArray)
        {
            if (level.m_Index == iNextLevelNum)
            {
                if (level.m_Unlocked == false)
                {
                    level.m_Unlocked = true;
                    m_LevelJustUnlocked = true;

                    m_JumpToLevelIndex = iNextLevelNum;
                }
                break;
            }
        }
    }
}
