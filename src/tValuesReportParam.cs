/*
 * Pairs a numeric value with its display text, which reads "N/A" until set.
 */
namespace DeviceMan;

public class tValuesReportParam
{
  public tValuesReportParam()
  {
    ParamValue = 0;
    ParamValueStr = "N/A";
  }

  public double ParamValue { get; set; }
  public string ParamValueStr { get; set; }
}
