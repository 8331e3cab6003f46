/*
 * List entry template holding a tips label and show hooks for money, tools and monsters; ShowTool
 * returns early when the item row is missing.
 */
using UnityEngine;

public class StarRsIngUIRsListTemplete : MonoBehaviour
{
    public UILabel uiTips;
    // Use this for initialization
    void Start()
    {
        if (null == uiTips)
            return;
    }
    public void ShowMoney( CurrencyType eMoneyType, uint nMoneyCount)
    {
        
    }
    public void ShowTool(uint nToolType , uint nToolCount)
    {
        ItemField ItemFd = Table<ItemField>.GetField(nToolType);
        if (ItemFd == null)
            return ;
    }
    public void ShowMonster()
    {
    }
}
