/*
 * Opens store-pack previews. Each method fills parallel arrays of thumbnails, localized names and
 * text sizes, and hands them to an InfoScrollDialog, which is then queued on the dialog manager.
 * Cars come first, then arenas, plus a helmet in the golden pack. The four packs differ only in
 * which car and arena ids they list and in how the arrays are sized.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ObdeliaInfoButton : MonoBehaviour
{
    /// <summary>
    /// Uses fixed arrays of ten entries: five cars at indices 0 to 4 and five arenas at 5 to 9.
    /// Unlike the other packs, car entries here take their thumbnail from GetRedCarThumb and their
    /// name from NameKey.
    /// </summary>
    public void OpenInfoMegaPack1()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
        int[] carIds = { 163, 165, 166, 162, 164 };
        int[] arenaIds = {144,143,145,141,142 };

        Sprite[] spriteList = new Sprite[10];
        string[] descList = new string[10];
        Vector2[] textSize = new Vector2[10];

        for (int i = 0; i < carIds.Length; i++)
        {
            CarContentInfoScriptable currentInfo = ResourceManagerMono.Instance.GetCarContentInfo(carIds[i]);
            spriteList[i] = ResourceManagerMono.Instance.GetRedCarThumb(carIds[i]);
            descList[i] = LocalizationManager.Instance.GetString(currentInfo.NameKey);
            textSize[i] = new Vector2(2, 2);
        }

        // arenaI walks the arena ids from 0 to 4 while i walks the array slots from 5 to 9.
        int arenaI = 0;
        for (int i = 5; i < 10; i++)
        {
            ArenaContentInfoScriptable currentInfo = ResourceManagerMono.Instance.GetArenaContentInfo(arenaIds[arenaI]);
            spriteList[i] = currentInfo.Thumb;
            descList[i] = LocalizationManager.Instance.GetString(currentInfo.LocalizationKey);
            textSize[i] = new Vector2(2.5f, 2.5f);
            arenaI++;
        }

        // Car names use text size 2 and arena names use 2.5. The fourth argument is a string array
        // of the same length whose elements are all null. The last argument is a fixed key string
        // passed unchanged.
        dialog.SetUp(spriteList, descList,textSize,new string[10], "available_only_in_the_store");
        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void OpenInfoMegaPack2()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
        int[] carIds = { 176, 173, 163, 165, 166, 162, 164, 175, 174 };
        int[] arenaIds = { 144, 143, 145, 141, 142 };
        // Sizes the arrays from the id lists, so adding or removing an id keeps them aligned. Here
        // nine cars plus five arenas give fourteen slots.
        Sprite[] spriteList = new Sprite[carIds.Length + arenaIds.Length];
        string[] descList = new string[carIds.Length + arenaIds.Length];
        Vector2[] textSize = new Vector2[carIds.Length + arenaIds.Length];

        for (int i = 0; i < carIds.Length; i++)
        {
            CarContentInfoScriptable currentInfo = ResourceManagerMono.Instance.GetCarContentInfo(carIds[i]);
            spriteList[i] = currentInfo.Thumb;
            descList[i] = LocalizationManager.Instance.GetString(currentInfo.LocalizationKey);
            textSize[i] = new Vector2(2, 2);
        }

        int arenaI = 0;
        // Arenas fill the slots after the cars; here i runs from 9 to 13 while arenaI runs from 0
        // to 4.
        for (int i = carIds.Length; i < carIds.Length + arenaIds.Length; i++)
        {
            ArenaContentInfoScriptable currentInfo = ResourceManagerMono.Instance.GetArenaContentInfo(arenaIds[arenaI]);
            spriteList[i] = currentInfo.Thumb;
            descList[i] = LocalizationManager.Instance.GetString(currentInfo.LocalizationKey);
            textSize[i] = new Vector2(2.5f, 2.5f);
            arenaI++;
        }

        dialog.SetUp(spriteList, descList, textSize, new string[carIds.Length + arenaIds.Length], "available_only_in_the_store");
        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void OpenInfoExtraPack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
        // This pack has cars only, so every entry uses text size 2.
        int[] carIds = { 176, 173, 175, 174};

        Sprite[] spriteList = new Sprite[carIds.Length];
        string[] descList = new string[carIds.Length];
        Vector2[] textSize = new Vector2[carIds.Length];

        for (int i = 0; i < carIds.Length; i++)
        {
            CarContentInfoScriptable currentInfo = ResourceManagerMono.Instance.GetCarContentInfo(carIds[i]);
            spriteList[i] = currentInfo.Thumb;
            descList[i] = LocalizationManager.Instance.GetString(currentInfo.LocalizationKey);
            textSize[i] = new Vector2(2, 2);
        }

        dialog.SetUp(spriteList, descList, textSize, new string[carIds.Length], "available_only_in_the_store");
        DADialogManager.Instance.QueueDialogue(dialog);
    }

    public void OpenInfoGoldenPack()
    {
        InfoScrollDialog dialog = (InfoScrollDialog)DADialogManager.Instance.CreateDialog(DADialogManager.DADialogType.InfoScrollDialog);
        int[] carIds = { 176, 173, 163, 165, 166, 162, 164, 175, 174};
        int[] arenaIds = { 144, 143, 145, 141, 142 };
        // One slot beyond the cars and arenas is reserved for the helmet, giving 9 + 5 + 1 = 15
        // entries.
        Sprite[] spriteList = new Sprite[carIds.Length + arenaIds.Length+1];
        string[] descList = new string[carIds.Length + arenaIds.Length+1];
        Vector2[] textSize = new Vector2[carIds.Length + arenaIds.Length + 1];

        for (int i = 0; i < carIds.Length; i++)
        {
            CarContentInfoScriptable currentInfo = ResourceManagerMono.Instance.GetCarContentInfo(carIds[i]);
            spriteList[i] = currentInfo.Thumb;
            descList[i] = LocalizationManager.Instance.GetString(currentInfo.LocalizationKey);
            textSize[i] = new Vector2(2, 2);
        }

        int arenaI = 0;
        for (int i = carIds.Length; i < carIds.Length + arenaIds.Length; i++)
        {
            ArenaContentInfoScriptable currentInfo = ResourceManagerMono.Instance.GetArenaContentInfo(arenaIds[arenaI]);
            spriteList[i] = currentInfo.Thumb;
            descList[i] = LocalizationManager.Instance.GetString(currentInfo.LocalizationKey);
            textSize[i] = new Vector2(2.5f, 2.5f);
            arenaI++;
        }

        // The helmet goes in the last slot, index 14, with the same text size as the arenas.
        HelmetContentInfoScriptable helmetInfo = ResourceManagerMono.Instance.GetHelmetContentInfo(HelmetID.golden);
        spriteList[carIds.Length + arenaIds.Length] = helmetInfo.Thumb;
        descList[carIds.Length + arenaIds.Length] = LocalizationManager.Instance.GetString(helmetInfo.LocalizationKey);
        textSize[carIds.Length + arenaIds.Length] = new Vector2(2.5f, 2.5f);

        // The fourth array matches the fifteen entries, and every element in it is null.
        dialog.SetUp(spriteList, descList, textSize, new string[carIds.Length + arenaIds.Length + 1], "available_only_in_the_store");
        DADialogManager.Instance.QueueDialogue(dialog);
    }
}
