/// <summary>
/// 消息接收者
/// </summary>
public interface IMessageHandler
{
    void MessageCallbackHandler(string route, object msg);
}
