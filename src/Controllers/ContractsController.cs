using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace birzha_contracts.Controllers
{
    public class ContractsController : Controller
    {
        private readonly MvcContractContext _context;

        public ContractsController(MvcContractContext context)
        {
            _context = context;
        }

        public async Task<IActionResult> Index()
        {
            return View(await _context.Contract.ToListAsync());
        }
    }
}
