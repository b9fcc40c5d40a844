// Stands in for Photon PUN's PunRPC attribute: marks the methods photonView.RPC may call.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
