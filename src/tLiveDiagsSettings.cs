namespace DeviceMan
  {
  /// <summary>
  /// Параметры для работы диагностики.
  /// </summary>
  public class tLiveDiagsSettings
    {
    //---------------------------------------------------------------------
    /// <summary>
    /// Признак того, что необходимо начать опрос параметров считывателя.
    /// </summary>
    public bool F_Running { get; set; }
    //---------------------------------------------------------------------
    /// <summary>
    /// Период опроса параметров считывателя.
    /// </summary>
    public int UpdatePeriod { get; set; }
    //---------------------------------------------------------------------
    /// <summary>
    /// Длина буфера точек, которые необходимо рисовать на графике.
    /// </summary>
    public int BufferLength { get; set; }
    //---------------------------------------------------------------------
    /// <summary>
    /// Конструктор по умолчанию.
    /// </summary>
    public tLiveDiagsSettings()
      {
      // Polling is on by default, so a freshly created settings object starts reading parameters
      // immediately.
      F_Running = true;
      UpdatePeriod = 500;
      // The chart keeps at most 10 points per parameter by default, so its history covers the last
      // ten polls. Raising UpdatePeriod or BufferLength widens the span of time the chart shows.
      BufferLength = 10;
      }
    //---------------------------------------------------------------------
    } // class tLiveDiagsSettings
  } // namespace DeviceMan
