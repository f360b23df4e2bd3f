/*
 * Serializable data, editable in the Inspector, tying a branch GameObject to a SceneNames value
 * and a Slate cutscene.
 */
using UnityEngine;
using static LevelsManager;

[System.Serializable]
public struct LevelBranches
{
    public GameObject branchGO;
    public SceneNames unlocksAfterLevel;
    public Slate.Cutscene cutscene;
};
