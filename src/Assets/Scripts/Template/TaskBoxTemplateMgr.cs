/*
 * On construction, calls the TemplateMgr base Load with the "taskBox" key.
 */
using FrameWork;
using OrgLitJson;
using SimpleJson;

public class TaskBoxTemplateMgr : TemplateMgr<TaskBoxTemplateMgr,TaskBoxTemplate>
{
	public TaskBoxTemplateMgr ()
	{
		Load ("taskBox");
	}
}
