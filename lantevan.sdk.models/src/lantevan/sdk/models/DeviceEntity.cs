/*
 * Holds one device's connection settings as plain get/set properties over private backing fields,
 * with no validation or other logic. No JSON attributes are applied, so Newtonsoft.Json reads and
 * writes each value under its exact property name. That is why names keep forms such as BUCKET and
 * root_url. DeviceDatamap carries these objects, both singly and in nested arrays.
 */
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
public class DeviceEntity
{

    private string bUCKETField;

    private string bucketAclField;

    private string endPointField;

    private string hostField;

    private string idField;

    private string nameField;

    /// <summary>
    /// This is an int and cannot be null, so it stays 0 when the JSON has no port value. Callers
    /// cannot tell a missing port from an explicit 0.
    /// </summary>
    private int portField;

    private string pwdField;

    private string root_urlField;

    /// <summary>
    /// The same rule as port applies here: an absent service_type reads as 0.
    /// </summary>
    private int service_typeField;

    private string userField;

    /// <summary>
    /// Serialized under the key BUCKET exactly. Renaming this or any other property in the class
    /// changes the JSON key it maps to.
    /// </summary>
    public string BUCKET
    {
        get
        {
            return this.bUCKETField;
        }
        set
        {
            this.bUCKETField = value;
        }
    }

    public string bucketAcl
    {
        get
        {
            return this.bucketAclField;
        }
        set
        {
            this.bucketAclField = value;
        }
    }

    public string endPoint
    {
        get
        {
            return this.endPointField;
        }
        set
        {
            this.endPointField = value;
        }
    }

    public string host
    {
        get
        {
            return this.hostField;
        }
        set
        {
            this.hostField = value;
        }
    }

    public string id
    {
        get
        {
            return this.idField;
        }
        set
        {
            this.idField = value;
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

    public int port
    {
        get
        {
            return this.portField;
        }
        set
        {
            this.portField = value;
        }
    }

    public string pwd
    {
        get
        {
            return this.pwdField;
        }
        set
        {
            this.pwdField = value;
        }
    }

    public string root_url
    {
        get
        {
            return this.root_urlField;
        }
        set
        {
            this.root_urlField = value;
        }
    }

    public int service_type
    {
        get
        {
            return this.service_typeField;
        }
        set
        {
            this.service_typeField = value;
        }
    }

    public string user
    {
        get
        {
            return this.userField;
        }
        set
        {
            this.userField = value;
        }
    }
}
}
