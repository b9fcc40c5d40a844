// Stands in for Photon PUN's Photon.MonoBehaviour: a MonoBehaviour that finds its PhotonView.
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		private PhotonView mPvCache;

		public PhotonView photonView
		{
			get
			{
				if (mPvCache == null)
				{
					mPvCache = GetComponent<PhotonView>();
				}
				return mPvCache;
			}
		}
	}
}
