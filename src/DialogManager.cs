/*
 * Creates pop-up dialogs from prefabs under this object, keeps at most one live dialog per key,
 * and destroys them singly, all at once, or all except named keys. CreateDialog loads the prefab
 * through ResourceManager and caches it in loadedFabs. It then instantiates the prefab, finds the
 * BaseDialog script named after the prefab file, and registers it in m_dlgCreated. DestroyDialog
 * looks up that registration and removes it. Loading circles, confirm pop-ups and tips are passed
 * straight on to their own components.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseDialog : MonoBehaviour
{
    /// <summary>
    /// Null until SetParameter is called; GetParameter returns null both for a missing key and for
    /// a key stored with null.
    /// </summary>
    Dictionary<string, System.Object> parameters = null;
    /// <summary>
    /// 是否应该销毁该对机
    /// </summary>
    bool isDestroy = false;
    protected System.Object GetParameter(string key)
    {
        if (parameters == null || !parameters.ContainsKey(key)) { return null; }
        return parameters[key];
    }
    public void SetParameter(Dictionary<string, System.Object> parameters)
    {
        this.parameters = parameters;
    }
    /// <summary>
    /// DestroyDialog sets this to true just before Destroy, which Unity carries out at the end of
    /// the frame, so code still running on the dialog can check GetDestroy.
    /// </summary>
    public void SetDestroy(bool isDestroy)
    {
        this.isDestroy = isDestroy;
    }
    public bool GetDestroy()
    {
        return isDestroy;
    }
}
public class DialogManager : MonoBehaviour
{
    private Dictionary<string, BaseDialog> m_dlgCreated = new Dictionary<string, BaseDialog>();
    private Dictionary<string, GameObject> loadedFabs = new Dictionary<string, GameObject>();
    public Canvas UI_CANVAS;

    private GameObject dialogNode;

    public static DialogManager Instance;

    void Awake()
    {
        Instance = this;
        // Dialogs are parented to the object this component sits on.
        dialogNode=this.gameObject;
    }
  
    public void CreateDialog(string dialogRes, Dictionary<string, System.Object> parameters = null, string customKey = null)
    {
        if (dialogRes == null || dialogRes.Length == 0)
        {
            Debug.LogError("invail dialog res:" + dialogRes);
            return;
        }
        string[] resArr = dialogRes.Split('/');
        // The script type is the file name without folders or extension, e.g.
        // "UI/ShopDialog.prefab" gives "ShopDialog". The prefab must therefore carry a BaseDialog
        // subclass of exactly that name.
        string scriptName = resArr[resArr.Length - 1].Split('.')[0];
        string key = customKey ?? dialogRes;
        // An open dialog is not created twice: it is brought to the front with SetAsLastSibling
        // and given the new parameters.
        if (m_dlgCreated.ContainsKey(key))
        {
            Debug.LogError("dialog exist:" + dialogRes);
            BaseDialog dlg = m_dlgCreated[key];
            dlg.transform.SetAsLastSibling();
            dlg.SetParameter(parameters);
            return;
        }
        //load gameobject
        GameObject prefab = null;
        if (loadedFabs.ContainsKey(key))
        {
            prefab = loadedFabs[key];
        }
        else
        {
            prefab = ResourceManager.Instance.LoadResource<GameObject>(dialogRes);
            if (customKey == null)
            {
                loadedFabs.Add(dialogRes,prefab);
            }
            else
            {
                loadedFabs.Add(customKey, prefab);
            }
        }
 
        if (!prefab)
        {
            Debug.LogError("invail dialog res:" + dialogRes);
            return;
        }
        // Instantiate clones the cached prefab, which stays unchanged for the next CreateDialog.
        GameObject dialogObject = GameObject.Instantiate(prefab);
        BaseDialog component = (BaseDialog)(dialogObject.GetComponent(scriptName));
        if (!component)
        {
            Debug.LogError("not find dialog script:" + dialogRes);
            return;
        }
        component.SetParameter(parameters);
        //parent to dlgNode
        component.transform.SetParent(dialogNode.transform, false);
        // With customKey the dialog is registered under that key, so DestroyDialog(string) and
        // IsDialogExist must be given that key.
        if (customKey != null)
        {
            m_dlgCreated.Add(customKey, component);
        }
        else
        {
            m_dlgCreated.Add(dialogRes, component);
        }
        Debug.Log("create dialog:" + dialogRes);
    }

    /// <summary>
    /// 销毁对话框
    /// </summary>
    public bool DestroyDialog(BaseDialog baseDialog,bool isClearPrefabs=false)
    {
        if (!baseDialog)
        {
            return true;
        }
        string key = null;
        // Reverse lookup by value, because a dialog does not know its key; a dialog that is not
        // found is still destroyed.
        foreach (KeyValuePair<string, BaseDialog> keyv in m_dlgCreated)
        {
            if (keyv.Value == baseDialog)
            {
                key = keyv.Key;
                break;
            }
        }
        if (key == null)
        {
            Debug.LogWarning("destroy dialog not find");
        }
        baseDialog.SetDestroy(true);
        GameObject.Destroy(baseDialog.gameObject);
        if (key != null)
        {
            m_dlgCreated.Remove(key);
        }

        if (isClearPrefabs && key != null)
        {
            loadedFabs.Remove(key);
        }
   
        Debug.Log("destroy dialog:" + key);
        return true;
    }

    /// <summary>
    /// 销毁对话框
    /// </summary>
    public bool DestroyDialog(string dialogRes, bool isClearPrefabs = false)
    {
        BaseDialog dlg = null;
        m_dlgCreated.TryGetValue(dialogRes, out dlg);

        if (!dlg)
        {
            Debug.LogError("not find dialog:" + dialogRes);
            return false;
        }
        return DestroyDialog(dlg, isClearPrefabs);
    }

   /// <summary>
   /// 销毁所有的对话框
   /// </summary>
    public void DestroyAllDialog(string[] exceptArr = null, bool isClearPrefabs = false)
    {
        // Iterates a copy because DestroyDialog removes entries, and changing a Dictionary during
        // foreach throws InvalidOperationException.
        foreach (KeyValuePair<string, BaseDialog> keyV in new Dictionary<string, BaseDialog>(m_dlgCreated))
        {
            if (exceptArr == null || System.Array.IndexOf(exceptArr, keyV.Key) == -1)
            {
                DestroyDialog(keyV.Value, isClearPrefabs);
            }
        }
    }

    public bool IsDialogExist(string dialogRes)
    {
        return m_dlgCreated.ContainsKey(dialogRes);
    }




    /// <summary>
    /// 显示LoadingCricle
    /// </summary>
    public void AddLoadingCricle(float delay=0)
    {
        LoadingCricleComponent.GetInstance().AddLoadingCricle(delay);
    }

    /// <summary>
    /// 移除LoadingCricle
    /// </summary>
    public void RemoveLoadingCricle()
    {
        LoadingCricleComponent.GetInstance().RemoveLoadingCricle();
    }

    /// <summary>
    /// 添加弹框
    /// </summary>
    public void AddPopDialog(string content, System.Action cbOK = null, 
        System.Action cbCancel = null,string okText="",string cancelText="")
    {
        PopComponent.GetInstance().AddPopDialog(content, cbOK, cbCancel,okText,cancelText);
    }

    /// <summary>
    /// 添加提示
    /// </summary>
    public void AddTipDialog(string content)
    {
       TipComponent.GetInstance().AddTip(content);
    }
}
