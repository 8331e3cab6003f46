/*
 * Click forwarder that starts the fixed-buff purchase on uiBuyTemplete.
 */
using UnityEngine;

public class StageBuffUIBuyTempleteEnsure : MonoBehaviour
{
    public StageBuffUIBuyTemplete uiBuyTemplete;
    private void OnClick()
    {
        uiBuyTemplete.Ensure();
    }
}
