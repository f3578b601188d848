// Stand-ins for the Netcode transports: Unity's (empty) and Facepunch's.
using UnityEngine;

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport { }
}

namespace Netcode.Transports.Facepunch
{
    public class FacepunchTransport : MonoBehaviour { public ulong targetSteamId; }
}
