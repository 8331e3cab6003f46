/*
 * One row of the server list, holding copied server data that OnSelectServer reads back. ServerID
 * stays -1 until the row is filled.
 */
using UnityEngine;

public class ServerInfoUI : MonoBehaviour
{
    public UILabel ServerName;
    public GameObject ServerRole;
    public GameObject[] ServerStates;

    public int ServerID = -1;
    public string gameHost;
    public int gamePort;
    public string billingHost;
    public int billingPort;
}
