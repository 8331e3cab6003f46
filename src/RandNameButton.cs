/*
 * On click, builds a random name from the male or female name table, depending on
 * CreateRoleGameState.Role, writes it to the input field and plays this object's animation. Any
 * role other than Man, None included, uses the female table.
 */
using UnityEngine;
using System;

public class RandNameButton : MonoBehaviour
{
    public UIInput uiNameInput;
    private void OnClick()
    {
        string name = string.Empty;

        int nFirstCount;
        int nRandFirst;
        int nRandSecond;
        if (CreateRoleGameState.Role == CreateRoleGameState.RoleType.Man)
        {
            nFirstCount = Table<MaleNameField>.GetCount();
            // Integer Range excludes the maximum, so indices run from 0 to count-1. The first and
            // second parts are drawn independently, for example the first name from row 4 and the
            // second name from row 11.
            nRandFirst = UnityEngine.Random.Range(0, nFirstCount);
            nRandSecond = UnityEngine.Random.Range(0, nFirstCount);
            MaleNameField field = Table<MaleNameField>.GetField((int)nRandFirst);
            name = field.mFirstname;
            field = Table<MaleNameField>.GetField((int)nRandSecond);
            name += field.mSecondname;
        }
        else
        {
            nFirstCount = Table<FemaleNameField>.GetCount();
            nRandFirst = UnityEngine.Random.Range(0, nFirstCount);
            nRandSecond = UnityEngine.Random.Range(0, nFirstCount);
            FemaleNameField field = Table<FemaleNameField>.GetField((int)nRandFirst);
            name = field.mFirstname;
            field = Table<FemaleNameField>.GetField((int)nRandSecond);
            name += field.mSecondname;
        }

        this.uiNameInput.text = name;
        this.animation.Play();
    }
}
