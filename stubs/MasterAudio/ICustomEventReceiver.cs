// Stand-in for MasterAudio: what a custom event receiver implements; MasterAudio.FireCustomEvent reaches it.
public interface ICustomEventReceiver
{
	void CheckForIllegalCustomEvents();
	void ReceiveEvent(string customEventName);
	bool SubscribesToEvent(string customEventName);
	void RegisterReceiver();
	void UnregisterReceiver();
}
