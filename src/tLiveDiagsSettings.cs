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
    /// <summary>
    /// A copy of the values the diagnostics commands are built from, for keeping apart from the
    /// object the diagnostics window goes on changing.
    /// </summary>
    public tLiveDiagsSettings CommandBytes()
      {
      return new tLiveDiagsSettings()
        {
        F_Running = F_Running,
        UpdatePeriod = UpdatePeriod,
        BufferLength = BufferLength
        };
      }
    //---------------------------------------------------------------------
    } // class tLiveDiagsSettings
  } // namespace DeviceMan
