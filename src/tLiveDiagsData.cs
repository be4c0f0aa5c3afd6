using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DeviceMan
  {
  /// <summary>
  /// Данные для статуса соединения.
  /// </summary>
  public class tLiveDiagsStatus
    {
    //---------------------------------------------------------------------------
    /// <summary>
    /// Строковое значение статуса.
    /// </summary>
    public string StatusStr { get; set; }
    //---------------------------------------------------------------------------
    /// <summary>
    /// Цвет, соответствующий статусу.
    /// </summary>
    public Color StatusColor { get; set; }
    //---------------------------------------------------------------------------
    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    /// <param name="AStatusStr">Строковое значение статуса.</param>
    /// <param name="AStatusColor">Цвет, соответствующий статусу.</param>
    public tLiveDiagsStatus(string AStatusStr, Color AStatusColor)
      {
      // The text and colour are stored as a pair, so a single object describes how the connection
      // status is shown.
      StatusStr = AStatusStr;
      StatusColor = AStatusColor;
      }
    //---------------------------------------------------------------------------
    /// <summary>
    /// The end states a live diagnostics run reports. They are single shared objects, so a
    /// reported state is recognised by comparing it with these.
    /// </summary>
    public static readonly tLiveDiagsStatus LDSIdle = new tLiveDiagsStatus("Idle", Color.LightGray);
    public static readonly tLiveDiagsStatus LDSSuccess = new tLiveDiagsStatus("Completed", Color.LightGreen);
    public static readonly tLiveDiagsStatus LDSUser = new tLiveDiagsStatus("Stopped by user", Color.LightGray);
    public static readonly tLiveDiagsStatus LDSError = new tLiveDiagsStatus("Communication error", Color.LightCoral);
    //---------------------------------------------------------------------------
    } // class tLiveDiagsStatus

  /// <summary>
  /// Класс, описывающий данные диагностики неактивного считывателя.
  /// </summary>
  public class tLiveDiagsData
    {
    //---------------------------------------------------------------------------------------
    /// <summary>
    /// Код приложения считывателя.
    /// </summary>
    public ushort AppCode { get; set; }
    //---------------------------------------------------------------------------------------
    /// <summary>
    /// Модель считывателя, с которого получены данные.
    /// </summary>
    public string ReaderModel { get; set; }
    //---------------------------------------------------------------------------------------
    /// <summary>
    /// Время получения данных.
    /// </summary>
    public DateTime ReceivedTime { get; set; }
    //---------------------------------------------------------------------------------------
    /// <summary>
    /// Список групп параметров.
    /// </summary>
    public List<tLiveDiagsParamsGroup> Groups { get; set; }
    //---------------------------------------------------------------------------------------
    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    /// <param name="AAppCode">Целочисленный код приложения считывателя.</param>
    /// <param name="AReaderModel">Модель считывателя, с которого получены данные.</param>
    /// <param name="AReceivedTime">Время получения данных.</param>
    public tLiveDiagsData(ushort AAppCode, string AReaderModel, bool AShowGroups, DateTime AReceivedTime)
      {
      // AppCode, ReaderModel and ReceivedTime identify which reader and which moment this snapshot
      // of groups belongs to.
      AppCode = AAppCode;
      ReaderModel = AReaderModel;
      ReceivedTime = AReceivedTime;
      // Groups starts as an empty list rather than null, so readers of this object can iterate it
      // without a null check. Until the caller adds groups, a reading holds no parameters.
      Groups = new List<tLiveDiagsParamsGroup>();
      } // tLiveDiagsData(ushort AAppCode, string AReaderModel, bool AShowGroups, DateTime AReceivedTime)
    //---------------------------------------------------------------------------------------
    } // class tLiveDiagsData

  /// <summary>
  /// Данные, описывающие групп полей (параметров) в диагностике неактивного считывателя.
  /// </summary>
  public class tLiveDiagsParamsGroup
    {
    //-----------------------------------------------------------------------------------------------
    /// <summary>
    /// Строковое имя группы параметров.
    /// </summary>
    public string GroupName { get; set; }
    //-----------------------------------------------------------------------------------------------
    /// <summary>
    /// Признак того, что имя данной группы параметров должно быть выведено пользователю.
    /// </summary>
    public bool GroupNameVisible { get; set; }
    //-----------------------------------------------------------------------------------------------
    /// <summary>
    /// Признак того, что имена столбцов должны быть выведены пользователю. Справедливо только
    /// если GroupNameVisible == true.
    /// </summary>
    public bool ColumnHeadersVisible { get; set; }
    //-----------------------------------------------------------------------------------------------
    /// <summary>
    /// Список параметров прибора (modbus-поля с их именами и значениями) в данной группе параметров.
    /// </summary>
    public List<tLiveDiagsDataParam> Params { get; set; }
    //-----------------------------------------------------------------------------------------------
    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    /// <param name="AGroupName">Имя группы параметров.</param>
    /// <param name="AGroupNameVisible">Признак того, что имя данной группы нужно вывести пользователю</param>
    /// <param name="AColumnHeadersVisible">Признак того, что имена столбцов нужно вывести пользователю</param>
    public tLiveDiagsParamsGroup(string AGroupName, bool AGroupNameVisible, bool AColumnHeadersVisible)
      {
      // GroupName is stored even when it is hidden, because GroupNameVisible decides display and
      // not existence.
      GroupName = AGroupName;
      GroupNameVisible = AGroupNameVisible;
      // The column header flag only takes effect when GroupNameVisible is true. With a hidden
      // group name, this value is stored but has no meaning.
      ColumnHeadersVisible = AColumnHeadersVisible;
      // Params starts as an empty list, never null, so callers can add to it straight away. A
      // group with no parameters is still a valid group.
      Params = new List<tLiveDiagsDataParam>();
      } // tLiveDiagsParamsGroup(string AGroupName, bool AGroupNameVisible, bool AColumnHeadersVisible)
    //-----------------------------------------------------------------------------------------------
    } // class tLiveDiagsParamsGroup

  /// <summary>
  /// Данные, описывающие modbus-поле (параметр) прибора в диагностике неактивного считывателя.
  /// </summary>
  public class tLiveDiagsDataParam
    {
    /// <summary>
    /// Имя поля.
    /// </summary>
    public string ParamName { get; set; }
    /// <summary>
    /// Признак того, что на графике необходимо нарисовать значения данного параметра.
    /// </summary>
    public bool F_DrawChart { get; set; }
    /// <summary>
    /// Имя параметра, который будет нарисован на графике.
    /// </summary>
    public string ParamNameForChart { get; set; }
    /// <summary>
    /// Список значений данного поля.
    /// </summary>
    public List<tLiveDiagsDataParamValue> ParamValues { get; set; }
    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    /// <param name="AParamName">Имя поля.</param>
    /// <param name="ADrawChart">Признак того, что значения нужно нарисовать на графике.</param>
    /// <param name="AParamNameForChart">Имя параметра для графика.</param>
    public tLiveDiagsDataParam(string AParamName, bool ADrawChart = false, string AParamNameForChart = "")
      {
      // ParamName is the table label; the chart uses ParamNameForChart instead.
      ParamName = AParamName;
      // The optional arguments default to no chart. That lets table-only parameters be created
      // with just a name, while ParamNameForChart is only relevant when F_DrawChart is set.
      F_DrawChart = ADrawChart;
      ParamNameForChart = AParamNameForChart;
      // ParamValues starts empty. Each element is one named value of this field, so a single field
      // can carry several values side by side.
      ParamValues = new List<tLiveDiagsDataParamValue>();
      } // tLiveDiagsDataParam(string AParamName, bool ADrawChart, string AParamNameForChart)
    } // class tLiveDiagsDataParam

    /// <summary>
    /// Данные, описывающие значение modbus-поля прибора в диагностике неактивного считывателя..
    /// </summary>
  public class tLiveDiagsDataParamValue
    {
    /// <summary>
    /// Имя значения.
    /// </summary>
    public string ValueName { get; set; }
    /// <summary>
    /// Значение параметра в формате double. Необходимо для отрисовки параметра на графике.
    /// </summary>
    public double ParamValue { get; set; }
    /// <summary>
    /// Значение параметра в текстовом виде.
    /// </summary>
    public string ParamValueStr { get; set; }
    /// <summary>
    /// Цвет, которым выводится данное значение.
    /// </summary>
    public Color ParamValueColor { get; set; }
    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    /// <param name="AValueName">Имя значения.</param>
    public tLiveDiagsDataParamValue(string AValueName)
      {
      // ValueName labels this value within its parameter.
      ValueName = AValueName;
      // A new value plots as 0, shows an empty string and is drawn in black until the caller
      // assigns real readings. A value that is never filled in still appears on a chart as a 0
      // point.
      ParamValue = 0;
      ParamValueStr = "";
      // Color.Black is the default display colour. Callers override it per value, for example to
      // highlight a reading.
      ParamValueColor = Color.Black;
      } // tLiveDiagsDataParamValue(string AValueName)
    } // class tLiveDiagsDataParamValue
  } // namespace DeviceMan
