/*
 * Wraps a marker-source data object, reading and writing each setting straight through to it. Many
 * settings are field ids. The lazily cached properties near the end turn those ids into field
 * definitions through Context on first use. The Find methods look up one of those fields in a
 * stored entry and format its value. They fall back to a fixed setting when the field is unset,
 * absent from the entry, or formats to an empty string.
 */
using SelriVex.DAO;
using SelriVex.Context;
using SelriVex.Tools;
using static SelriVex.WebService.WebServiceRequests;

namespace SelriVex.Control
{
  public class EcmClientMarkerSource :
    EcmControl<EcmClientMarkerSourceDao, EcmClientMarkerSource>
  {
    /// <summary>
    /// Takes the data object from the caller instead of asking the context's provider for one.
    /// </summary>
    public EcmClientMarkerSource(EcmContext context, EcmClientMarkerSourceDao dao) : base(context, dao)
    {
    }

    /// <summary>
    /// Gets the data object from the DaoProvider of the same context, so that provider must be
    /// available when this runs.
    /// </summary>
    public EcmClientMarkerSource(EcmContext context) : base(context, context.DaoProvider.EcmClientMarkerSourceDaoInstance())
    {
    }

    /// <summary>
    /// Maps the base class identifier onto the data object's lowercase id.
    /// </summary>
    public override long Id
    {
      get => DAO.id;
      set => DAO.id = value;
    }

    /// <summary>
    /// This and every later [SOAP] property passes the value to the data object's field of the same
    /// name. There is no validation or conversion, so values such as negative sizes or empty colors
    /// are stored unchanged.
    /// </summary>
    [SOAP]
    public string name
    {
      get => DAO.name;
      set => DAO.name = value;
    }

    [SOAP]
    public string title
    {
      get => DAO.title;
      set => DAO.title = value;
    }

    [SOAP]
    public string type
    {
      get => DAO.type;
      set => DAO.type = value;
    }

    [SOAP]
    public long sourceId
    {
      get => DAO.sourceId;
      set => DAO.sourceId = value;
    }

    [SOAP]
    public long keyFieldId
    {
      get => DAO.keyFieldId;
      set => DAO.keyFieldId = value;
    }

    [SOAP]
    public string keyValue
    {
      get => DAO.keyValue;
      set => DAO.keyValue = value;
    }

    [SOAP]
    public long xFieldId
    {
      get => DAO.xFieldId;
      set => DAO.xFieldId = value;
    }

    [SOAP]
    public long yFieldId
    {
      get => DAO.yFieldId;
      set => DAO.yFieldId = value;
    }

    [SOAP]
    public long zFieldId
    {
      get => DAO.zFieldId;
      set => DAO.zFieldId = value;
    }

    [SOAP]
    public long widthFieldId
    {
      get => DAO.widthFieldId;
      set => DAO.widthFieldId = value;
    }

    [SOAP]
    public long heightFieldId
    {
      get => DAO.heightFieldId;
      set => DAO.heightFieldId = value;
    }

    [SOAP]
    public long textFieldId
    {
      get => DAO.textFieldId;
      set => DAO.textFieldId = value;
    }

    [SOAP]
    public string iconCss
    {
      get => DAO.iconCss;
      set => DAO.iconCss = value;
    }

    [SOAP]
    public long iconFieldId
    {
      get => DAO.iconFieldId;
      set => DAO.iconFieldId = value;
    }

    [SOAP]
    public string iconColor
    {
      get => DAO.iconColor;
      set => DAO.iconColor = value;
    }

    [SOAP]
    public long iconColorFieldId
    {
      get => DAO.iconColorFieldId;
      set => DAO.iconColorFieldId = value;
    }

    [SOAP]
    public string iconPosition
    {
      get => DAO.iconPosition;
      set => DAO.iconPosition = value;
    }

    [SOAP]
    public bool allowCreate
    {
      get => DAO.allowCreate;
      set => DAO.allowCreate = value;
    }

    [SOAP]
    public bool allowMove
    {
      get => DAO.allowMove;
      set => DAO.allowMove = value;
    }

    [SOAP]
    public int position
    {
      get => DAO.position;
      set => DAO.position = value;
    }

    [SOAP]
    public string infoTitle
    {
      get => DAO.infoTitle;
      set => DAO.infoTitle = value;
    }

    [SOAP]
    public string infoText
    {
      get => DAO.infoText;
      set => DAO.infoText = value;
    }

    [SOAP]
    public long inactiveFieldId
    {
      get => DAO.inactiveFieldId;
      set => DAO.inactiveFieldId = value;
    }

    [SOAP]
    public string inactiveValue
    {
      get => DAO.inactiveValue;
      set => DAO.inactiveValue = value;
    }

    [SOAP]
    public string borderStyle
    {
      get => DAO.borderStyle;
      set => DAO.borderStyle = value;
    }

    [SOAP]
    public string borderColor
    {
      get => DAO.borderColor;
      set => DAO.borderColor = value;
    }

    [SOAP]
    public int borderWidth
    {
      get => DAO.borderWidth;
      set => DAO.borderWidth = value;
    }

    [SOAP]
    public int borderRadius
    {
      get => DAO.borderRadius;
      set => DAO.borderRadius = value;
    }


    [SOAP]
    public string defaultText
    {
      get => DAO.defaultText;
      set => DAO.defaultText = value;
    }
    
    [SOAP]
    public int targetWidth
    {
      get => DAO.targetWidth;
      set => DAO.targetWidth = value;
    }

    [SOAP]
    public int targetHeight
    {
      get => DAO.targetHeight;
      set => DAO.targetHeight = value;
    }

    [SOAP]
    public int iconSize
    {
      get => DAO.iconSize;
      set => DAO.iconSize = value;
    }

    [SOAP]
    public int fontSize
    {
      get => DAO.fontSize;
      set => DAO.fontSize = value;
    }

    [SOAP]
    public long fontSizeFieldId
    {
      get => DAO.fontSizeFieldId;
      set => DAO.fontSizeFieldId = value;
    }

    [SOAP]
    public string areaSizeType
    {
      get => DAO.areaSizeType;
      set => DAO.areaSizeType = value;
    }

    [SOAP]
    public string areaBackgroundColor
    {
      get => DAO.areaBackgroundColor;
      set => DAO.areaBackgroundColor = value;
    }

    [SOAP]
    public long backgroundColorFieldId
    {
      get => DAO.backgroundColorFieldId;
      set => DAO.backgroundColorFieldId = value;
    }

    [SOAP]
    public long pageFieldId
    {
      get => DAO.pageFieldId;
      set => DAO.pageFieldId = value;
    }

    [SOAP]
    public bool allowResize
    {
      get => DAO.allowResize;
      set => DAO.allowResize = value;
    }

    [SOAP]
    public bool showCreateMask
    {
      get => DAO.showCreateMask;
      set => DAO.showCreateMask = value;
    }

    [SOAP]
    public bool isHtml
    {
      get => DAO.isHtml;
      set => DAO.isHtml = value;
    }

    [SOAP]
    public bool keepRatio
    {
      get => DAO.keepRatio;
      set => DAO.keepRatio = value;
    }

    /// <summary>
    /// This is the only property marked [SOAPParent] instead of [SOAP].
    /// </summary>
    [SOAPParent]
    public long EcmClientMaskId
    {
      get => DAO.EcmClientMaskId;
      set => DAO.EcmClientMaskId = value;
    }

    /// <summary>
    /// Null means not looked up yet. The getter queries by keyFieldId on first read and keeps the
    /// result. If the query returns null, every later read queries again. Once a definition is
    /// cached, it stays even if keyFieldId is changed afterwards.
    /// </summary>
    private EcmFieldDefinition keyField;
    public EcmFieldDefinition KeyField
    {
      get
      {
        if(keyField == null)
        {
          keyField = EcmFieldDefinition.QueryByRemoteId(Context, keyFieldId);
        }
        return keyField;
      }
    }

    /// <summary>
    /// Follows the same lazy lookup as KeyField, keyed by iconFieldId. FindIcon reads it.
    /// </summary>
    private EcmFieldDefinition iconField;
    public EcmFieldDefinition IconField
    {
      get
      {
        if(iconField == null)
        {
          iconField = EcmFieldDefinition.QueryByRemoteId(Context, iconFieldId);
        }
        return iconField;
      }
    }

    /// <summary>
    /// Follows the same lazy lookup, keyed by iconColorFieldId. FindIconColor reads it.
    /// </summary>
    private EcmFieldDefinition iconColorField;
    public EcmFieldDefinition IconColorField
    {
      get
      {
        if (iconColorField == null)
        {
          iconColorField = EcmFieldDefinition.QueryByRemoteId(Context, iconColorFieldId);
        }
        return iconColorField;
      }
    }

    /// <summary>
    /// This cache is keyed by textFieldId, and FindInfoText uses it to pick the entry's text value.
    /// </summary>
    private EcmFieldDefinition infoTextField;
    public EcmFieldDefinition InfoTextField
    {
      get
      {
        if (infoTextField == null)
        {
          infoTextField = EcmFieldDefinition.QueryByRemoteId(Context, textFieldId);
        }
        return infoTextField;
      }
    }

    /// <summary>
    /// XField, YField and ZField use the same caching, each keyed by its own id. Nothing in this
    /// class reads them.
    /// </summary>
    private EcmFieldDefinition xField;
    public EcmFieldDefinition XField
    {
      get
      {
        if (xField == null)
        {
          xField = EcmFieldDefinition.QueryByRemoteId(Context, xFieldId);
        }
        return xField;
      }
    }

    private EcmFieldDefinition yField;
    public EcmFieldDefinition YField
    {
      get
      {
        if (yField == null)
        {
          yField = EcmFieldDefinition.QueryByRemoteId(Context, yFieldId);
        }
        return yField;
      }
    }

    private EcmFieldDefinition zField;
    public EcmFieldDefinition ZField
    {
      get
      {
        if (zField == null)
        {
          zField = EcmFieldDefinition.QueryByRemoteId(Context, zFieldId);
        }
        return zField;
      }
    }

    /// <summary>
    /// The fallback is infoText when it is not null, otherwise defaultText. For example, infoText
    /// "" with defaultText "n/a" gives "" when the field yields nothing, because ?? replaces only
    /// null.
    /// </summary>
    public string FindInfoText(Storage.Entry data)
    {
      return FieldValueOrDefault(data, InfoTextField, (infoText ?? defaultText));
    }

    public string FindIcon(Storage.Entry data)
    {
      return FieldValueOrDefault(data, IconField, iconCss);
    }

    public string FindIconColor(Storage.Entry data)
    {
      return FieldValueOrDefault(data, IconColorField, iconColor);
    }

    /// <summary>
    /// Returns the field's formatted value from the entry when it is non-empty, otherwise
    /// defaultValue, which may itself be null or empty.
    /// </summary>
    private string FieldValueOrDefault(Storage.Entry data, EcmFieldDefinition field, string defaultValue)
    {
      string result = null;
      // Checks FieldExists before indexing, so a field defined on the source but missing from this
      // entry falls back instead of being read. When field is null, data is not touched at all.
      if (field != null && data.FieldExists(field.name))
      {
        result = data[field.name].Format(Context);
      }

      // An empty formatted value counts as missing. For example, an icon field present in the
      // entry that formats to "" makes FindIcon return iconCss.
      if (!string.IsNullOrEmpty(result))
      {
        return result;
      }
      else
      {
        return defaultValue;
      }
    }

    /// <summary>
    /// Shows only the name. A null name prints as MarkerSource '', because interpolation renders
    /// null as empty.
    /// </summary>
    public override string ToString()
    {
      return $"MarkerSource '{name}'";
    }
  }
}
