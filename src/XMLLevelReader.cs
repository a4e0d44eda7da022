using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Level map file: &lt;map&gt;&lt;layer width=".." height=".."&gt;&lt;data&gt;&lt;tile gid=".."/&gt;…&lt;/data&gt;&lt;/layer&gt;&lt;/map&gt;.
/// A tile without gid is 0 (empty).
/// </summary>
[XmlRoot("map")]
public class XMLLevelReader
{
	[XmlElement("layer")]
	public List<XMLLayer> xmlLayersList = new List<XMLLayer>();
}

public class XMLLayer
{
	[XmlAttribute("width")]
	public int width;
	[XmlAttribute("height")]
	public int height;
	[XmlElement("data")]
	public List<XMLData> xmlTilesList = new List<XMLData>();
}

public class XMLData
{
	[XmlElement("tile")]
	public List<XMLTile> xmlTiles = new List<XMLTile>();
}

public class XMLTile
{
	[XmlAttribute("gid")]
	public int gid;
}
