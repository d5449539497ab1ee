/*
 * Serves the contract pages: listing, creating, viewing with a status dropdown, setting that
 * status, and deleting, all through one injected MvcContractContext. A contract's status is kept
 * in a separate ContractResolution row linked by ContractId. Details reads that row and Edit
 * creates or updates it. The stored enum and the dropdown label are converted into each other only
 * by position in ResolutionLabels. Successful posts save and then redirect.
 */
using System;
using System.Threading.Tasks;
using birzha_contracts.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace birzha_contracts.Controllers
{
    public class ContractsController : Controller
    {
        /// <summary>
        /// The labels of the Details dropdown; a label's position is its Resolutions value.
        /// </summary>
        private static readonly string[] ResolutionLabels =
        {
            "В процессе обработки",
            "На подписании",
            "Ожидание одобрения",
            "Остановлено",
            "Завершено"
        };

        private readonly MvcContractContext _context;

        public ContractsController(MvcContractContext context)
        {
            _context = context;
        }

        public async Task<IActionResult> Index()
        {
            return View(await _context.Contract.ToListAsync());
        }

        public IActionResult Create()
        {
            return View();
        }

        [HttpPost]
        public async Task<IActionResult> Create(Contract contract)
        {
            // The server sets the creation time itself. The form posts CreatingData empty, so that
            // field's binding error is removed from ModelState before validation, or every post
            // would be rejected.
            contract.CreatingData = DateTime.Now;
            ModelState.Remove(nameof(Contract.CreatingData));
            if (!ModelState.IsValid)
            {
                return View(contract);
            }
            _context.Add(contract);
            await _context.SaveChangesAsync();
            return RedirectToAction(nameof(Index));
        }

        public async Task<IActionResult> Details(int id)
        {
            var contract = await _context.Contract.FindAsync(id);
            if (contract == null)
            {
                return NotFound();
            }
            // Only the first resolution row found for the contract is shown. Both ViewData entries
            // stay unset when the contract has none.
            var resolution = await _context.ContractResolution.FirstOrDefaultAsync(r => r.ContractId == id);
            if (resolution != null)
            {
                ViewData["ResolutionId"] = resolution.Id;
                // This indexes by the enum's integer value, so a stored value outside 0–4 would
                // throw; Edit only ever stores positions of this array.
                ViewData["Resolution"] = ResolutionLabels[(int)resolution.Resolution];
            }
            return View(contract);
        }

        [HttpPost]
        public async Task<IActionResult> Edit(int id, [Bind(Prefix = "ContractResolution.Id")] int? resolutionId, string resolution)
        {
            // The posted label is turned back into its position, e.g. the last label gives 4. An
            // unknown label gives -1 and is rejected before anything is saved.
            int value = Array.IndexOf(ResolutionLabels, resolution);
            if (value < 0)
            {
                return BadRequest();
            }
            // An empty hidden id field binds to null and adds a new row; otherwise the existing
            // row is loaded, and an id with no row yields 404.
            var contractResolution = resolutionId == null
                ? _context.Add(new ContractResolution()).Entity
                : await _context.ContractResolution.FindAsync(resolutionId);
            if (contractResolution == null)
            {
                return NotFound();
            }
            contractResolution.ContractId = id;
            contractResolution.Resolution = (Resolutions)value;
            contractResolution.ResolutionSetupTime = DateTime.Now;
            await _context.SaveChangesAsync();
            return RedirectToAction(nameof(Details), new { id });
        }

        public async Task<IActionResult> Delete(int id)
        {
            var contract = await _context.Contract.FindAsync(id);
            if (contract == null)
            {
                return NotFound();
            }
            return View(contract);
        }

        [HttpPost, ActionName("Delete")]
        public async Task<IActionResult> DeleteConfirmed(int id)
        {
            var contract = await _context.Contract.FindAsync(id);
            // Confirming an already deleted contract still redirects to the list instead of
            // failing.
            if (contract != null)
            {
                _context.Contract.Remove(contract);
                await _context.SaveChangesAsync();
            }
            return RedirectToAction(nameof(Index));
        }
    }
}
