/*
 * Pairs a level reference with an array of VrSVGAsset images listed as its hints, exposing both
 * read-only.
 */
using UnityEngine;
using UnityEngine.Serialization;
using SVGImporter;

public class HintAsset : GUIDAsset
{
	[SerializeField,FormerlySerializedAs("level")]
	protected LevelAsset _level;
	public LevelAsset level { get { return _level; } }
	
	[SerializeField,FormerlySerializedAs("hints")]
	protected VrSVGAsset[] _hints;
	public VrSVGAsset[] hints { get { return _hints; } }
}
