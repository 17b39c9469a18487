/*
 * Result wrappers holding success flag, status code and optional typed response.
 */
using MessagePack;

namespace API
{
public class API_Response<T>
{
    public T Response;
    public bool Success;
    public int Status_Code;
}
public class API_Response
{
    public bool Success;
    public int Status_Code;
}
}
