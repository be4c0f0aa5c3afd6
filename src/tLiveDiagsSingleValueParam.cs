using System.ComponentModel;

namespace DeviceMan
  {
  /// <summary>
  /// One row of a live diagnostics table: the parameter name and up to twelve values, in this
  /// order, which is also the order of the bound grid columns. A change to any of them is
  /// reported through PropertyChanged, so the bound grid shows it at once.
  /// </summary>
  public class tLiveDiagsSingleValueParam : INotifyPropertyChanged
    {
    public event PropertyChangedEventHandler PropertyChanged;

    private string FParam;
    private readonly string[] FValues = new string[12];
    //---------------------------------------------------------------------------
    /// <summary>
    /// A new row has an empty name and empty values, never null, so rows can be compared by
    /// name at once.
    /// </summary>
    public static tLiveDiagsSingleValueParam CreateNewRow()
      {
      tLiveDiagsSingleValueParam ARow = new tLiveDiagsSingleValueParam();
      ARow.FParam = "";
      for (int i = 0; i < ARow.FValues.Length; i++)
        {
        ARow.FValues[i] = "";
        }
      return ARow;
      }
    //---------------------------------------------------------------------------
    private void DoNotify(string APropertyName)
      {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(APropertyName));
      }
    //---------------------------------------------------------------------------
    private void DoSetValue(int AIndex, string AValue, string APropertyName)
      {
      if (FValues[AIndex] != AValue)
        {
        FValues[AIndex] = AValue;
        DoNotify(APropertyName);
        }
      }
    //---------------------------------------------------------------------------
    public string Param
      {
      get { return FParam; }
      set
        {
        if (FParam != value)
          {
          FParam = value;
          DoNotify(nameof(Param));
          }
        }
      }
    //---------------------------------------------------------------------------
    public string Value01
      {
      get { return FValues[0]; }
      set { DoSetValue(0, value, nameof(Value01)); }
      }
    public string Value02
      {
      get { return FValues[1]; }
      set { DoSetValue(1, value, nameof(Value02)); }
      }
    public string Value03
      {
      get { return FValues[2]; }
      set { DoSetValue(2, value, nameof(Value03)); }
      }
    public string Value04
      {
      get { return FValues[3]; }
      set { DoSetValue(3, value, nameof(Value04)); }
      }
    public string Value05
      {
      get { return FValues[4]; }
      set { DoSetValue(4, value, nameof(Value05)); }
      }
    public string Value06
      {
      get { return FValues[5]; }
      set { DoSetValue(5, value, nameof(Value06)); }
      }
    public string Value07
      {
      get { return FValues[6]; }
      set { DoSetValue(6, value, nameof(Value07)); }
      }
    public string Value08
      {
      get { return FValues[7]; }
      set { DoSetValue(7, value, nameof(Value08)); }
      }
    public string Value09
      {
      get { return FValues[8]; }
      set { DoSetValue(8, value, nameof(Value09)); }
      }
    public string Value10
      {
      get { return FValues[9]; }
      set { DoSetValue(9, value, nameof(Value10)); }
      }
    public string Value11
      {
      get { return FValues[10]; }
      set { DoSetValue(10, value, nameof(Value11)); }
      }
    public string Value12
      {
      get { return FValues[11]; }
      set { DoSetValue(11, value, nameof(Value12)); }
      }
    //---------------------------------------------------------------------------
    } // class tLiveDiagsSingleValueParam
  } // namespace DeviceMan
