using System.Collections.Generic;

/// <summary>
/// Called by API_Access with the whole decoded reply of a request that succeeded.
/// </summary>
public delegate void DelegateSuccess(Dictionary<string, object> ret_data);
