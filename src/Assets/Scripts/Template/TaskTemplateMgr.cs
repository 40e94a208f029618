/*
 * On construction, calls the TemplateMgr base Load with the "task" key.
 */
using FrameWork;
using OrgLitJson;

public class TaskTemplateMgr : TemplateMgr<TaskTemplateMgr,TaskTemplate>
{
	public TaskTemplateMgr()
	{
		Load ("task");
	}
}
