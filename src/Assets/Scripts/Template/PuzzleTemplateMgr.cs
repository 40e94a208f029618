/*
 * Its constructor calls the inherited Load with the key "puzzle".
 */
using FrameWork;

public class PuzzleTemplateMgr : TemplateMgr<PuzzleTemplateMgr,PuzzleTemplate>
{
	public PuzzleTemplateMgr()
	{
		Load ("puzzle");
	}
}
