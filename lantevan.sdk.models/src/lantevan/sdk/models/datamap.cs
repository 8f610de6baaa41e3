/*
 * Describes the device-list response. DevListResponseRoot wraps a status code, a message and a
 * DeviceDatamap, which carries organization and user ids, a nested device list and a single
 * device. No attributes rename anything, so each JSON key must equal its property name, including
 * underscores and case.
 */
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
public class DevListResponseRoot
{
    private string statusCodeField;

    private DeviceDatamap dataMapField;

    private string msgField;

    /// <summary>
    /// This is a string, so a numeric status code must be compared as text.
    /// </summary>
    public string statusCode
    {
        get
        {
            return this.statusCodeField;
        }
        set
        {
            this.statusCodeField = value;
        }
    }

    public DeviceDatamap dataMap
    {
        get
        {
            return this.dataMapField;
        }
        set
        {
            this.dataMapField = value;
        }
    }

    public string msg
    {
        get
        {
            return this.msgField;
        }
        set
        {
            this.msgField = value;
        }
    }
}

public class DeviceDatamap
{

    private string org_idField;

    private string nameField;

    private string user_idField;

    /// <summary>
    /// A 64-bit value that reads as 0 when the key is absent.
    /// </summary>
    private long serialVersionUIDField;

    private DeviceEntity[][] list_devField;

    private string org_idsField;

    private DeviceEntity deviceBeanField;

    public string org_id
    {
        get
        {
            return this.org_idField;
        }
        set
        {
            this.org_idField = value;
        }
    }

    public string name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    public string user_id
    {
        get
        {
            return this.user_idField;
        }
        set
        {
            this.user_idField = value;
        }
    }

    public long serialVersionUID
    {
        get
        {
            return this.serialVersionUIDField;
        }
        set
        {
            this.serialVersionUIDField = value;
        }
    }

    /// <summary>
    /// Holds nested arrays: JSON [[a,b],[c]] gives list_dev.Length 2 and list_dev[0].Length 2.
    /// Callers must walk both levels and may find a null outer or inner array.
    /// </summary>
    public DeviceEntity[][] list_dev
    {
        get
        {
            return this.list_devField;
        }
        set
        {
            this.list_devField = value;
        }
    }

    public string org_ids
    {
        get
        {
            return this.org_idsField;
        }
        set
        {
            this.org_idsField = value;
        }
    }

    /// <summary>
    /// A single DeviceEntity, separate from list_dev, that is null when its key is absent.
    /// </summary>
    public DeviceEntity deviceBean
    {
        get
        {
            return this.deviceBeanField;
        }
        set
        {
            this.deviceBeanField = value;
        }
    }
}
}
