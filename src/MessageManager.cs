/*
 * Routes string-named messages to every IMessageHandler registered for that route, in the order
 * the handlers were added. The single instance is created on the first GetInstance call. Handlers
 * stay registered until removed, so objects must call RemoveListener or RemoveListenerAll before
 * they go away.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MessageManager
{
    private Dictionary<string, ArrayList> handlerLists = new Dictionary<string, ArrayList>();

    static MessageManager gManager = null;

    public static MessageManager GetInstance()
    {
        if (MessageManager.gManager == null)
            MessageManager.gManager = new MessageManager();
        return MessageManager.gManager;
    }

    /// <summary>
    /// 添加监听
    /// </summary>
    public void AddListener(string route, IMessageHandler handler)
    {
        if (this.handlerLists == null)
            return;

        if (this.handlerLists.ContainsKey(route))
        {
            ArrayList handlers = this.handlerLists[route];
            // A handler added twice to one route is stored once, so it is called once per message.
            if (handlers.IndexOf(handler) == -1)
                handlers.Add(handler);
        }
        else
        {
            ArrayList handlers = new ArrayList();
            handlers.Add(handler);
            this.handlerLists.Add(route, handlers);
        }
    }

    /// <summary>
    /// 移除监听
    /// </summary>
    public void RemoveListener(string route, IMessageHandler handler)
    {
        if (this.handlerLists == null)
            return;

        if (this.handlerLists.ContainsKey(route))
        {
            ArrayList handlers = this.handlerLists[route];
            if (handlers.IndexOf(handler) != -1)
                handlers.Remove(handler);
        }
    }

    /// <summary>
    /// 移除所有监听
    /// </summary>
    public void RemoveListenerAll(IMessageHandler handler)
    {
        if (this.handlerLists == null)
            return;

        foreach (var item in this.handlerLists)
        {
            // ArrayList.Remove does nothing for routes that lack the handler; routes left empty
            // stay in the dictionary.
            item.Value.Remove(handler);
        }
    }


    /// <summary>
    /// 发送消息
    /// </summary>
    public void EmitMessage(string route, object msg = null)
    {
        if (this.handlerLists == null)
            return;

        if (this.handlerLists.ContainsKey(route))
        {
            foreach (IMessageHandler handler in this.handlerLists[route])
            {
                // Each handler's exception is caught and logged, so the remaining handlers still
                // run; a route with no listeners is ignored.
                try
                {
                    handler.MessageCallbackHandler(route, msg);
                }
                catch (System.Exception e)
                {
                    Debug.LogError("EmitMessage err:route=" + route + ",msg=" + msg);
                    Debug.LogError(e.Message);
                }
            }
        }

    }
}
