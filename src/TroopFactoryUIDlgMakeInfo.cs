using UnityEngine;

/// <summary>
/// Holds links to the stats panel and the produce panel.
/// </summary>
public class TroopFactoryUIDlgMakeInfo : MonoBehaviour {
 public TroopFactoryUIDlgMakeInfoAttr uiAttrInfo;
 public TroopFactoryUIDlgMakeInfoProduce uiProduceInfo;

 void Start() {
 }

 // Update is called once per frame
 void Update() {
 }
}
