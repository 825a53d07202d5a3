/// <summary>An object whose state is saved and loaded as a JSON string.</summary>
public interface ISerializableObjectJson
{
    string GetDataInJson();
    void LoadDataFromJson(string jsonData);
}
