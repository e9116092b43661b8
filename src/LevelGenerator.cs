/*
 * Builds level layouts by drawing random path templates and placing the resulting path data one
 * after another along the path direction. GenerateData keeps adding paths until their summed
 * length covers the z distance between start and end, and it refuses an immediate repeat of a
 * narrow or ramp type. The single-path helpers serve the start, the tutorial and follow-on paths.
 * Every path goes through the private CreatePathData, which takes the template's new data and sets
 * its start and end positions.
 */
using UnityEngine;
using System;

public class LevelGenerator : MonoBehaviour, ILevelGenerator
{
	public LevelSection[] m_Templates;
	public LevelSection[] m_StartTemplate;
	public LevelSection m_TutorialTempalte;

	public PathTemplate m_RampPathBak;
	public float m_WallMinWidthRatio = 0.25f;
	public float m_WallMaxWidthRatio = 0.75f;

	public float m_DistanceBetweenPaths = 100;

	#region implemented members of ILevelGenerator
	/// <summary>
	/// Road types that CreatePathData(Vector3, RoadType) will not place after any member of this
	/// set.
	/// </summary>
	private static readonly RoadType[] TYPR_ROAD_CONTINUOUS_NOT_ALLOWED=new RoadType[] {RoadType.BrokenNarrow, RoadType.DoubleNarrow, RoadType.Narrow, RoadType.Ramp};
	public LevelData GenerateData (Vector3 pStartPos, Vector3 pEndPos)
	{
		return GenerateData (pStartPos, pEndPos, m_Templates);
	}

	/// <summary>
	/// Swaps every ramp section of m_StartTemplate for m_RampPathBak in place, so later start
	/// layouts draw the replacement.
	/// </summary>
	public void ReplaceStartRampPath ()
	{
		foreach (LevelSection section in m_StartTemplate) {
			if (section.Template.Data.RoadType == RoadType.Ramp) {
				section.m_Template = m_RampPathBak;
			}
		}
	}

	/// <summary>
	/// Paths are appended until the remaining length is at most zero, so the last path may
	/// overshoot: 250 units covered by 100-unit paths gives three paths. A redraw through continue
	/// uses none of the length. Starting with preRoadType Narrow rules out Narrow as the first
	/// path, and each path is placed at the start x and y.
	/// </summary>
	public LevelData GenerateData (Vector3 pStartPos, Vector3 pEndPos, LevelSection[] pTemplate)
	{
		float length = Mathf.Abs (pEndPos.z - pStartPos.z);
		if (length == 0) {
			throw new ArgumentException ("Wrong input when generate level data:");
		}
		
		float pathLength = 0;
		Vector3 currentStartPos = pStartPos;
		LevelData data = new LevelData (pStartPos, pEndPos);
		IPathData pathData;
		PathTemplate template;
		RoadType preRoadType = RoadType.Narrow;
		while (length > 0) {
			template = ((LevelSection)Utility.GetRandomItem (pTemplate)).Template;
			if (template.Data.RoadType == preRoadType&&(preRoadType==RoadType.Narrow||preRoadType==RoadType.Ramp||preRoadType==RoadType.BrokenNarrow||preRoadType==RoadType.DoubleNarrow)) {
				continue;
			}
			preRoadType = template.Data.RoadType;
			currentStartPos.x = pStartPos.x;
			currentStartPos.y = pStartPos.y;
			pathData = CreatePathData (currentStartPos, template); 			
			data.AddData (pathData);
			pathLength = pathData.Length;			
			length -= pathLength;
			currentStartPos = Utility.TransFowardThePath (currentStartPos, pathLength);
		}
		return data;
	}

	public IPathData CreateStartPathData (Vector3 pStartPos)
	{
		PathTemplate template = ((LevelSection)Utility.GetRandomItem (m_StartTemplate)).Template;
		return CreatePathData (pStartPos, template);
	}
	
	public IPathData CreateTutorialData (Vector3 pStartPos)
	{
		PathTemplate template = m_TutorialTempalte.Template;
		return CreatePathData (pStartPos, template);
	}

	/// <summary>
	/// When the previous type is in the restricted set, templates are redrawn until one falls
	/// outside it, so Narrow cannot be followed by DoubleNarrow either. Otherwise the first draw is
	/// used.
	/// </summary>
	public IPathData CreatePathData (Vector3 pStartPos, RoadType pPreRoadType)
	{
		PathTemplate template = ((LevelSection)Utility.GetRandomItem (m_Templates)).Template;
		if(IsRoadTypeNotAllowed(pPreRoadType)){
			while (IsRoadTypeNotAllowed(template.Data.RoadType)) {
				LevelSection section=(LevelSection)Utility.GetRandomItem (m_Templates);
				if(section==null){
					Debug.LogError("null level section...");
				}
				template = section.Template;
			}
		}
		
		return CreatePathData (pStartPos, template);
	}

	public float DistanceBetweenPaths {
		get {	return m_DistanceBetweenPaths; }
		set { m_DistanceBetweenPaths = value; }
	}

	public LevelData GenerateStartData (Vector3 pStartPos, Vector3 pEndPos)
	{
		return GenerateData (pStartPos, pEndPos, m_StartTemplate);
	}
	
	/// <summary>
	/// Always the first start template's length, whichever template CreateStartPathData picks.
	/// </summary>
	public float StartLength {
		get {	return m_StartTemplate[0].Template.Data.Length; }
	}
	#endregion

	#region Private method

	/// <summary>
	/// EndPos is derived from StartPos and the new data's own Length.
	/// </summary>
	private IPathData CreatePathData (Vector3 pStartPos, PathTemplate pTemplate)
	{
		IPathData pathData = pTemplate.Data.CreateNewData ();
		pathData.StartPos = pStartPos;
		pathData.EndPos = Utility.TransFowardThePath (pStartPos, pathData.Length);
		return pathData;
	}
	
	private bool IsRoadTypeNotAllowed (RoadType pType)
	{
		return pType == TYPR_ROAD_CONTINUOUS_NOT_ALLOWED [0] || pType == TYPR_ROAD_CONTINUOUS_NOT_ALLOWED [1] || pType == TYPR_ROAD_CONTINUOUS_NOT_ALLOWED [2] || pType == TYPR_ROAD_CONTINUOUS_NOT_ALLOWED [3];
	}
	#endregion
}
