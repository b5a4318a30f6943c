/*
 * Resume record serialized as XML: source name, size and work file.
 */
namespace MineLia
{
  public class ResumeInfo
  {
    public ResumeTaskInfo[] tasks = new ResumeTaskInfo[0];
  }

  public class ResumeTaskInfo
  {
    public string srcFileName;
    public long srcFileSize;
    public string workFileName;
  }
}
