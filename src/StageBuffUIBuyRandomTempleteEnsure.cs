/*
 * Click forwarder that starts the random-buff purchase on uiBuyTemplete.
 */
using UnityEngine;

public class StageBuffUIBuyRandomTempleteEnsure : MonoBehaviour
{
    public StageBuffUIBuyRandomTemplete uiBuyTemplete;
    private void OnClick()
    {
        uiBuyTemplete.Ensure();
    }
}
