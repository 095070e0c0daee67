/*
 * Computes probability-weighted moments b0, b1 and b2 of a series, with b0 its mean and the others
 * weighting each value by its position, then the first three L-moments as linear combinations of
 * them.
 */
namespace Brisato
{
    public class MomentosL
    {
        public double MomentB0;
        public double MomentB1;
        public double MomentB2;
        public double MomentB3;

        public double Landa1;
        public double Landa2;
        public double Landa3;
        public double Landa4;

        public MomentosL(SerieData data)
        {
            int n = data.N;

            int i = 1;
            MomentB0 = data.media;
            MomentB1 = 0;
            MomentB2 = 0;
            while (i < data.N + 1)
            {
                // With n = 3 the b1 weights are 2/6, 1/6 and 0; any n below 3 makes the b2
                // denominator zero.
                MomentB1 += data.Datos[i - 1] * (n - i) / (n * (n - 1));
                MomentB2 += data.Datos[i - 1] * (n - i) * (n - i - 1) / ((double)n * (n - 1) * (n - 2));
                i++;
            }

            Landa1 = MomentB0;
            Landa2 = 2 * MomentB1 - MomentB0;
            Landa3 = 6 * MomentB2 - 6 * MomentB1 + MomentB0;

        }

    }
}
