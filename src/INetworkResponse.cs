/// <summary>
/// A backend reply as the network layer hands it on: result code, command, message, data, error
/// params and server time.
/// </summary>
public interface INetworkResponse
{
	string GetCODE();
	string GetCMD();
	string GetMSG();
	object GetData();
	object GetErrorParams();
	long GetTime();
}
