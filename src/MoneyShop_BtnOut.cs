/*
 * Component whose OnClick handler performs no action.
 */
using UnityEngine;

public class MoneyShop_BtnOut : MonoBehaviour
{
    void OnClick()
    {
    }
}
