/*
 * Checks the table lookups and the interpolation of machine bendings, tool group bendings, sheets
 * and formularies on a test database. The constructor gives every test one sheet of thickness 2,
 * with one bending on machine Press. The helpers fill shortening and measurement tables from flat
 * number lists. Each test then queries those tables with angle, radius and tolerance values whose
 * expected results are traced below.
 */
using System;
using System.Linq;
using Melradex.Software.Cad.SheetMetal.DataEditor.Infrastructure.Interfaces;
using Xunit;

namespace Melradex.Software.Cad.SheetMetal.DataEditor.ModuleDataModel.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection, RepositoryTests among them, are not run in parallel.
    /// </summary>
    [Collection("ServiceLocator")]
    public sealed class BendingCalculationTests : IDisposable
    {
        private readonly TestDatabase database = new TestDatabase();
        private readonly IRepository repository;
        private readonly ISheet sheet;
        private readonly IMachineBending machineBending;

        public BendingCalculationTests()
        {
            repository = database.Repository;
            sheet = repository.CreateSheet("S235 2mm", 2);
            machineBending = repository.CreateMachineBending(repository.CreateMachine("Press"), sheet);
        }

        public void Dispose()
        {
            database.Dispose();
        }

        /// <summary>
        /// Numbers come in pairs of angle and shortening at one radius, so 2.0, 60, 5.0, 120, 3.0
        /// adds 60° with 5.0 and 120° with 3.0 at radius 2.0; an odd count throws on the last
        /// index.
        /// </summary>
        private void AddShortenings(IMachineBending bending, double radius, params double[] angleAndShortening)
        {
            for (var index = 0; index < angleAndShortening.Length; index += 2)
            {
                repository.CreateMachineBendingShortening(bending, angleAndShortening[index], radius, angleAndShortening[index + 1]);
            }
        }

        /// <summary>
        /// Numbers come in triples of angle, radius and shortening; each call also creates new
        /// groups named V16 and P1, and passing no numbers gives a bending with an empty table.
        /// </summary>
        private IToolGroupBending CreateToolGroupBending(params double[] angleRadiusShortening)
        {
            var bending = repository.CreateToolGroupBending(repository.CreateToolDieGroup("V16"), repository.CreateToolPistonGroup("P1"), sheet);
            for (var index = 0; index < angleRadiusShortening.Length; index += 3)
            {
                repository.CreateToolGroupBendingMeasurements(bending, angleRadiusShortening[index], angleRadiusShortening[index + 1], angleRadiusShortening[index + 2]);
            }

            return bending;
        }

        [Fact]
        public void MachineShortening_InterpolatesBetweenAnglesOfTheNearestRadiusRow()
        {
            AddShortenings(machineBending, 2.0, 60, 5.0, 120, 3.0);
            AddShortenings(machineBending, 3.0, 60, 6.0, 90, 4.0, 120, 4.5);
            double shortening, radius, lowerAngle, greaterAngle, lowerShortening, greaterShortening;
            bool neutralAxis;

            // Radius 2.1 is 0.1 from row 2.0 and so within tolerance 0.2; in that row 90° lies
            // halfway between 60° and 120°, so 5.0 + 0.5 × (3.0 − 5.0) = 4.0.
            Assert.True(machineBending.TryGetShortening(90, 2.1, 0.2, null, out shortening, out radius, out lowerAngle, out greaterAngle, out lowerShortening, out greaterShortening, out neutralAxis));
            Assert.Equal(4.0, shortening, 10);
            Assert.Equal(new[] { 2.0, 60, 120, 5.0, 3.0 }, new[] { radius, lowerAngle, greaterAngle, lowerShortening, greaterShortening });

            // Here the angle tolerance 0.1 matches the stored 90° directly, so both bracketing
            // angles are 90 and no interpolation happens.
            Assert.True(machineBending.TryGetShortening(90.05, 3.0, null, 0.1, out shortening, out radius, out lowerAngle, out greaterAngle, out lowerShortening, out greaterShortening, out neutralAxis));
            Assert.Equal(new[] { 4.0, 90, 90 }, new[] { shortening, lowerAngle, greaterAngle });

            // 130° is above the highest angle of row 3.0 and is not extrapolated; below, 2.5 is
            // 0.5 from both rows, outside tolerance 0.2.
            Assert.False(machineBending.TryGetShortening(130, 3.0, null, null, out shortening, out radius, out lowerAngle, out greaterAngle, out lowerShortening, out greaterShortening, out neutralAxis));
            Assert.False(machineBending.TryGetShortening(90, 2.5, 0.2, null, out shortening, out radius, out lowerAngle, out greaterAngle, out lowerShortening, out greaterShortening, out neutralAxis));

            // The angles of all rows are merged without duplicates and sorted ascending.
            Assert.Equal(new[] { 60.0, 90, 120 }, machineBending.GetInclusiveAnglesList());
            Assert.Equal(new[] { 2.0, 3.0 }, machineBending.GetRadiiList());
            Assert.True(machineBending.HasShorteningTable);
            Assert.False(machineBending.HasZShorteningTable);
        }

        [Fact]
        public void MachineProductionRadius_InterpolatesOverTheAngle()
        {
            repository.CreateMachineBendingProductionRadius(machineBending, 60, 2.0);
            repository.CreateMachineBendingProductionRadius(machineBending, 120, 3.0);
            double radius;

            // 75° is a quarter of the way from 60° to 120°: 2.0 + 0.25 × 1.0 = 2.25; 150° lies
            // outside the table and fails.
            Assert.True(machineBending.TryGetProductionRadius(75, null, out radius));
            Assert.Equal(2.25, radius, 10);
            Assert.False(machineBending.TryGetProductionRadius(150, null, out radius));
        }

        [Fact]
        public void ZShortening_AtAndBetweenOffsets()
        {
            repository.CreateMachineBendingZShortening(machineBending, 10, 1.0);
            repository.CreateMachineBendingZShortening(machineBending, 20, 3.0);
            double zShortening;

            Assert.True(machineBending.TryGetZShortening(10, out zShortening));
            Assert.Equal(1.0, zShortening);
            // Offset 15 lies halfway between 10 and 20, giving (1.0 + 3.0) / 2 = 2.0; offset 25 is
            // past the last point.
            Assert.True(machineBending.TryGetZShortening(15, out zShortening));
            Assert.Equal(2.0, zShortening, 10);
            Assert.False(machineBending.TryGetZShortening(25, out zShortening));
        }

        [Fact]
        public void BestBendings_TakeTheClosestRadiusAndReportItsDeviation()
        {
            AddShortenings(machineBending, 1.8, 60, 4.0, 120, 2.0);
            AddShortenings(machineBending, 2.5, 60, 5.0, 120, 3.0);
            var other = repository.CreateMachineBending(repository.CreateMachine("Other"), sheet);
            AddShortenings(other, 2.6, 60, 5.0, 120, 3.0);
            double deviation;

            // For radius 2.0 the rows 1.8, 2.5 and 2.6 deviate by 0.2, 0.5 and 0.6, so only Press
            // is returned, with 0.2.
            Assert.Same(machineBending, sheet.GetBestMachineBendings(90, 2.0, 0.01, out deviation).Single());
            Assert.Equal(0.2, deviation, 10);
            // At 2.55 both 2.5 on Press and 2.6 on Other are 0.05 away, a tie within 0.01, so both
            // bendings are returned.
            Assert.Equal(2, sheet.GetBestMachineBendings(90, 2.55, 0.01, out deviation).Count);
            Assert.Empty(sheet.GetBestMachineBendings(150, 2.0, 0.01, out deviation));
            Assert.Single(sheet.GetMachineShorteningTables("Other"));

            var toolGroupBending = CreateToolGroupBending(60, 1.5, 4.0, 120, 2.5, 3.0);
            // With rows only at 60° and 120°, the radius at 90° interpolates from 1.5 and 2.5 to
            // 2.0, which is 0.5 from the requested 2.5.
            Assert.Same(toolGroupBending, sheet.GetBestToolGroupBendings(90, 2.5, 0.01, out deviation).Single());
            Assert.Equal(0.5, deviation, 10);
            repository.CreateToolGroupBendingMeasurements(toolGroupBending, 90, 1.0, 3.5);
            repository.CreateToolGroupBendingMeasurements(toolGroupBending, 90, 2.5, 3.5);
            // The new 90° rows include radius 2.5 itself, so the deviation drops to 0; only the
            // deviation is checked.
            sheet.GetBestToolGroupBendings(90, 2.5, 0.01, out deviation);
            Assert.Equal(0.0, deviation, 10);
        }

        [Fact]
        public void ToolGroupBending_InterpolatesMeasurementsAndFallsBackToDin()
        {
            var bending = CreateToolGroupBending(60, 2.0, 4.0, 120, 3.0, 2.0);
            double shortening, radius, lowerAngle, greaterAngle;
            bool usedDin;

            // Both values interpolate halfway at 90°: the radius (2.0 + 3.0) / 2 = 2.5 matches the
            // request, and the shortening is (4.0 + 2.0) / 2 = 3.0.
            Assert.True(bending.TryGetShorteningAndProductionRadius(90, 2.5, 0.5, 30, null, out shortening, out radius, out lowerAngle, out greaterAngle, out usedDin));
            Assert.False(usedDin);
            Assert.Equal(new[] { 3.0, 2.5, 60, 120 }, new[] { shortening, radius, lowerAngle, greaterAngle });

            // 150° is not bracketed: DIN 6935 with k = 0.65 + 0.5 lg(r/s) for r = s = 2.
            Assert.True(bending.TryGetShorteningAndProductionRadius(150, 2.0, 0.5, 30, null, out shortening, out radius, out lowerAngle, out greaterAngle, out usedDin));
            Assert.True(usedDin);
            // With s the sheet thickness 2, the arc uses r + k·s/2 = 2 + 0.65 and the legs 2·(r +
            // s)·tan(15°) = 8·tan(15°); the difference is negated.
            var expected = -((Math.PI * 30 / 180 * (2 + 0.65)) - (2 * 4 * Math.Tan(15 * Math.PI / 180)));
            Assert.Equal(expected, shortening, 10);
            // Without a table value, the requested radius of 2.0 is kept.
            Assert.Equal(2.0, radius);
        }

        [Fact]
        public void Hem_UsesHemMeasurementsOrThePreBendRadiusWithDin()
        {
            var bending = CreateToolGroupBending(30, 2.5, 5.0, 90, 3.5, 4.0);
            double shortening, radius, lowerAngle, greaterAngle;
            bool usedDin;

            // There are no 0° rows, so DIN is used, and the expected radius 2.5 is that of the 30°
            // row rather than the requested 1.0.
            Assert.True(bending.TryGetShorteningAndProductionRadius(0, 1.0, 0.5, 30, null, out shortening, out radius, out lowerAngle, out greaterAngle, out usedDin));
            Assert.True(usedDin);
            Assert.Equal(2.5, radius);
            // Sheet thickness s = 2 and r = 2.5 give r/s = 1.25, s/2 = 1 and 2·(r + s) = 9.
            Assert.Equal(-((Math.PI * (2.5 + (1 * (0.65 + (0.5 * Math.Log10(1.25)))))) - 9), shortening, 10);
            Assert.False(bending.TryGetBestProductionRadiusForHem(1.0, out radius));

            // Two 0° rows make hem measurements available, so the next lookup no longer falls back
            // to DIN.
            repository.CreateToolGroupBendingMeasurements(bending, 0, 0.4, 7.0);
            repository.CreateToolGroupBendingMeasurements(bending, 0, 1.2, 6.0);
            Assert.True(bending.TryGetShorteningAndProductionRadius(0, 0.3, 0.5, 30, null, out shortening, out radius, out lowerAngle, out greaterAngle, out usedDin));
            Assert.False(usedDin);
            Assert.Equal(new[] { 6.0, 1.2 }, new[] { shortening, radius });
            Assert.True(bending.TryGetBestProductionRadiusForHem(0.3, out radius));
            Assert.Equal(0.4, radius);
        }

        [Fact]
        public void Formulary_EvaluatesThroughTheRegisteredEvaluator()
        {
            var formulary = repository.CreateGeneralFormulary();
            formulary.Shortening = "2*s+r";
            formulary.ProductionRadius = "b/90*s";
            double value;

            // The arguments feed r = 1.5, angle 90 and s = 2, so 2·2 + 1.5 = 5.5; below, b = 45
            // and s = 2 give 45/90·2 = 1.0.
            Assert.True(formulary.TryEvalulateShortening(1.5, 90, 2, out value));
            Assert.Equal(5.5, value, 10);
            Assert.True(formulary.TryEvalulateProductionRadius(45, 2, out value));
            Assert.Equal(1.0, value, 10);
            Assert.False(formulary.TryEvalulateKFactor(1, 90, 2, out value));
            formulary.ZShortening = "2*/v";
            Assert.False(formulary.TryEvalulateZShortening(2, 10, out value));
        }

        [Fact]
        public void SheetLookups_FilterByGroupsToolsAndMachines()
        {
            var bending = CreateToolGroupBending();
            var die = repository.CreateToolDie("V16-88");
            die.ToolDieGroup = bending.ToolDieGroup;
            var piston = repository.CreateToolPiston("P1-88");
            repository.CreateDefaultToolPair(die, piston, sheet);

            // With false, the die name V16-88 resolves to its group V16; with true it is taken as
            // a group name and nothing matches, while the group name V16 does.
            Assert.Single(sheet.GetToolGroupBendings("P1", "V16-88", false));
            Assert.Empty(sheet.GetToolGroupBendings("P1", "V16-88", true));
            Assert.Single(sheet.GetToolGroupBendings(null, "V16", true));
            Assert.Same(machineBending, sheet.GetMachineBendings("Press").Single());
            Assert.Empty(sheet.GetMachineBendings("Other"));
            // The default pair is returned for Press, although its tools were never added to that
            // machine's tool list.
            Assert.Same(piston, sheet.GetDefaultTools("Press").Single().ToolPiston);
        }
    }
}
