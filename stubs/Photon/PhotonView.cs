// Stands in for Photon PUN's PhotonView: RPCs sent through it run on the views with the same viewID (see PhotonNetwork).
public class PhotonView : Photon.MonoBehaviour
{
	/// <summary>
	/// The room member this view belongs to. 0 (a scene view) = this process's own player; a test
	/// may set the ID of one of PhotonNetwork.ExtraLocalPlayers to give that player its own copy of a view.
	/// </summary>
	public int ownerId;

	private int mViewID;

	public int viewID
	{
		get { return mViewID; }
		set { mViewID = value; }
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, parameters ?? new object[0]);
	}
}
