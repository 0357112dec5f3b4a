using Microsoft.AspNetCore.Mvc;

namespace ZaldaTix.Shared.API.Controllers
{
    /// <summary>
    /// Base of the API controllers that return data only (no views).
    /// </summary>
    [ApiController]
    public abstract class ApiControllerBase : ControllerBase
    {
    }
}
